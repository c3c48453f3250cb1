namespace nP
{
    /// <summary>
    /// A size of float extents; KJu/bJt read and set the height, cJF tells an empty size.
    /// </summary>
    public struct ibc
    {
        public float Width;

        private float height;

        public ibc(float width, float height)
        {
            Width = width;
            this.height = height;
        }

        public float KJu() => height;

        public void bJt(float value) => height = value;

        public bool cJF() => Width == 0f && height == 0f;
    }
}
