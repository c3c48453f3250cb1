namespace SylaNor.Maps.World.Shape
{
    /// <summary>
    /// The camera limits of a world shape: radius of the world, clipping planes, the range of
    /// the camera altitude and the vertical field of view in degrees.
    /// </summary>
    public struct CamSettings
    {
        public float Radius;
        public float ZNear;
        public float ZFar;
        public float AltWorldMin;
        public float AltWorldMax;
        public float FovY;

        /// <summary>
        /// The vertical field of view in degrees for a viewport of the given height.
        /// </summary>
        public float Fovy(int viewportHeight)
        {
            return FovY;
        }

        /// <summary>
        /// Keeps a camera altitude between AltWorldMin and AltWorldMax.
        /// </summary>
        public void LimitAltWorld(ref double altitude)
        {
            if (altitude < AltWorldMin) altitude = AltWorldMin;
            if (altitude > AltWorldMax) altitude = AltWorldMax;
        }
    }
}
