
/*
 * Sets up a photo waypoints layer in world coordinates, storing its name and a fixed draw order.
 */
namespace SylaNor.Maps.Source
{
    public class PhotosLayer : WaypointsLayerWorld
    {
        private static PhotosLayer s_layer;


        public PhotosLayer (string name)
        {
            _name = name;
            DrawOrder = 140000;

            _dummy = new LanraVia.Db.PhotoEx(new LanraVia.Db.Photo(), null);
        }
    }
}
