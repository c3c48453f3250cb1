using Imaging;
using LanraVia.Db;
using LanraVia.Qmv;
using SkiaSharp;
using System.Collections.Generic;
namespace SylaNor.Maps.Scene
{
    /// <summary>
    /// Skia screen geometry for a scene element; Points holds several separate point arrays,
    /// alongside an image and a rotation angle.
    /// </summary>
    public class SceneElementSK : SceneElement
    {
        private SKPoint point1;
        private List<SKPoint[]> points;
        private PixelImage image;
        private double angle;

        public SKPoint Point1 { get => point1; set => point1 = value; }
        public List<SKPoint[]> Points { get => points; set => points = value; }
        public PixelImage Image { get => image; set => image = value; }

        public double Angle { get => angle; set => angle = value; }

    }

    /// <summary>
    /// Adds a second style and an entity type to the Skia geometry.
    /// </summary>
    public class SceneElementDrawing : SceneElementSK
    {
        private SingleStyle style2;
        private DrawingEntityType entityType;

        public SingleStyle Style2 { get => style2; set => style2 = value; }
        public DrawingEntityType EntityType { get => entityType; set => entityType = value; }
    }
}
