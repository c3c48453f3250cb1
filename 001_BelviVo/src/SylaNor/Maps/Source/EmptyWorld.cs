/*
 * Vector map source covering the whole world with a simple latitude/longitude projection and draw
 * order 0. Its area list holds only the world. The projection and bounding box can each be
 * replaced through their setters.
 */
using System.Collections.Generic;
using LanraVia.Geo;
using LanraVia.Maps.Projection;

namespace SylaNor.Maps.Source
{
    public class EmptyWorld : VectorMapSource
    {
        private IMapProjection _projectionMapIn;
        private LocationArea _boundsarea;

        public EmptyWorld()
        {
            _projectionMapIn = new SimpleLatLon();
            _boundsarea = LocationArea.World;
            DrawOrder = 0;
        }


        public IMapProjection ProjectionMap
        {
            get { return _projectionMapIn; }
            set { _projectionMapIn = value; }
        }

        public override LocationArea Boundingbox
        {
            get { return _boundsarea; }
            set { _boundsarea = value; }
        }


        /// <summary>
        /// Builds a new list on each call, so a caller changing it does not affect later calls.
        /// </summary>
        public List<LocationArea> GetAreas()
        {
            return new List<LocationArea>() { LocationArea.World };
        }
    }

}
