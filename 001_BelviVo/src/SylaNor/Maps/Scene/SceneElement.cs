/*
 * Holds one drawable element of a scene: its style, draw order, optional label and parallel pixel
 * x/y coordinate arrays.
 */
using LanraVia.Qmv;

namespace SylaNor.Maps.Scene
{
	public class SceneElement
	{
        private SingleStyle _style;
        private int _drawOrder;
        private string _label;
        public SingleStyle Style { get => _style; set => _style = value; }
        public int Draworder { get => _drawOrder; set => _drawOrder=value; }
        public string Label { get => _label; set => _label = value; }

        public float[] XCoords;
        public float[] YCoords;
	}
}
