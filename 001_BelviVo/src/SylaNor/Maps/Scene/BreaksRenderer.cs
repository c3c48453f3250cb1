using Imaging;
using LanraVia.Db;
using LanraVia.Geo;
using SylaNor.Maps.OTK;
using OpenTK;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;

namespace SylaNor.Maps.Scene
{
    /// <summary>
    /// Draws the breaks of a line with the line's style: a line from the last point of each
    /// segment to the first point of the next one.
    /// </summary>
    public class BreaksRenderer : IRenderObject
    {
        private IMapControlQvx1 _mapControl;
        private IVertexArray _vertexArray;
        private IVertexArray _newVA;
        private ShaderProgram _shader;
        private IMarkStyle _style;

        public BreaksRenderer(IMapControlQvx1 mco)
        {
            _mapControl = mco;
        }

        public void OnSourceChanged(object sender, WhatsChanging what)
        {
            // The sender is a list holding the Segments first and the mark style second.
            List<object> list = sender as List<object>;
            var segments = list[0] as Segments;
            _style = list[1] as IMarkStyle;
            var gaps = new List<Tuple<Coordinate, Coordinate>>();
            for (int i = 1; i < segments.Count; i++)
                if (segments[i - 1].Count > 0 && segments[i].Count > 0)
                    gaps.Add(Tuple.Create(segments[i - 1][segments[i - 1].Count - 1].Coordinate, segments[i][0].Coordinate));
            _newVA = gaps.Count == 0 ? null : OTK.VboGeometries.Polylines.BuildSegmentPairLines(gaps, _mapControl.WorldShape);
        }

        public void AddChild(IRenderObject ncso, IntRect context, bool clicked)
        {
        }

        public void Render(List<Tuple<string, object>> shader_params)
        {
            if (_newVA != null)
            {
                _vertexArray?.Dispose();
                _vertexArray = _newVA;
                _newVA = null;
                _shader = ShaderCache.GetOrCreateProgram(_mapControl.UniqueId, _vertexArray.IShaderType);
                _vertexArray.Bind(_shader);
            }
            if (_vertexArray == null || Hidden)
                return;
            _shader.SetUniforms(shader_params, new Tuple<string, object>("MapOffset", _mapControl.WorldShape.Offset));
            OTK.VboGeometries.Polylines.ApplyLineStyle(_shader, _vertexArray, _style, 1f, _mapControl.ViewportSize);
        }

        public void Dispose()
        {
            if (_vertexArray != null)
                _mapControl.RegisterDisposable(_vertexArray);
        }

        public bool HitTest(Vector3 rayInMicrons, Coordinate wgsRayClick, ref List<object> hits)
        {
            return false;
        }

        public Vector3 Size { get; set; }
        public bool Hidden { get; set; }
        public bool RenderLast { get; set; }
        public bool IsMouseOver { get; set; }
        public string Name { get; set; }
    }
}
