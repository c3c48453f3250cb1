// Stand-in for Proj4CSharp's projection (Proj4CSharp is not served): one coordinate system made
// from a proj4 string; Transform hands on to ProjNET.
namespace Proj4CSharp
{
    public interface IProjection
    {
        /// <summary>The proj4 parameter string the projection was made from.</summary>
        string InitParameter { get; }

        /// <summary>
        /// Converts count points from offset on, in place, into the coordinate system of dst.
        /// x is longitude or easting, y latitude or northing; geographic values are in radians,
        /// projected ones in the unit of the projection; z is the height in metres.
        /// </summary>
        void Transform(IProjection dst, int count, int offset, double[] x, double[] y, double[] z);
    }
}
