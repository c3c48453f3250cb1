namespace Wj
{
    /// <summary>
    /// A size of float extents; the height is set with Umm.
    /// </summary>
    public struct Siy
    {
        public float Width;

        private float height;

        public void Umm(float value)
        {
            height = value;
        }
    }
}
