namespace SOLNOZO
{
    /// <summary>
    /// A size of float extents; jGX/AGj read and set the height, BGt tells an empty size.
    /// </summary>
    public struct bMh
    {
        public float Width;

        private float height;

        public bMh(float width, float height)
        {
            Width = width;
            this.height = height;
        }

        public float jGX() => height;

        public void AGj(float value) => height = value;

        public bool BGt() => Width == 0f && height == 0f;
    }
}
