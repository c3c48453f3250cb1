/*
 * Reuses the zero-altitude flat conversion unchanged and adds no behavior.
 */
using Imaging;
using OpenTK;
using LanraVia.Geo;

namespace SylaNor.Maps.World.Shape
{
    public class FlatOrtho : Flat3DNoAlt
    {
        public FlatOrtho(IMapLayer layer)
            : base(layer)
        {
        }
    }
}
