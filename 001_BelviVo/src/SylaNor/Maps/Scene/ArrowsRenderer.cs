/*
 * Draws arrow marks along a set of map segments as a GPU polyline layer. OnSourceChanged stores
 * the segments and an arrows style, then rebuilds the geometry. AddChild rebuilds it only when the
 * map's degrees-per-pixel resolution has changed. Each rebuild is parked in _newVA and swapped in
 * on the next Render, which binds it to a shader before drawing. OnSourceChanged must run before
 * AddChild, because the segment list starts null.
 */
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
    public class ArrowsRenderer : IRenderObject
    {
        private IMapControlQvx1 _mapControl;

        private Segments _segments= null;
        private IVertexArray _vertexArray;
        private IVertexArray _newVA;
        private ShaderProgram _shader;
        private IMarkStyle _style;
        private double _resolutionDP;
        private int _pixel = 200;
        Vector3 size;
        bool hidden;
        bool renderLast;
        bool IsMouseOverProperty;
        string name;

        public ArrowsRenderer(IMapControlQvx1 mco)
        {
            _mapControl = mco;
        }

        public void OnSourceChanged(object sender, WhatsChanging what)
        {
            // The sender must be a list holding the Segments at index 0 and the mark style at
            // index 1.
            List<object> list = sender as List<object>;
            _segments = list[0] as Segments;
            IMarkStyle myMS = list[1] as IMarkStyle;
            _style = new MarkStyle(((MarkStyleEx)myMS.MarkStyleEx).GetExtraStyle(myMS, MarkStyleEx.WhichExtra.Arrows));
            // Takes the arrows variant of the style and draws it at five times its base size.
            _style.Size1 = 5 * _style.Size1;
            // Sets the screen spacing between arrows: 100 pixels for an ArrowsCount change,
            // otherwise 150.
            this._pixel = what == WhatsChanging.ArrowsCount ? 100 : 150;
            UdpdateDegreeResolution();
        }

        public void AddChild(IRenderObject ncso, IntRect context, bool clicked)
        {
            if (_resolutionDP == _mapControl.ResolutionDegreePerPixel)
                return;
            UdpdateDegreeResolution();
        }

        private void UdpdateDegreeResolution()
        {
            _resolutionDP = _mapControl.ResolutionDegreePerPixel;
            // Converts the pixel spacing to degrees; for example, 0.001 degrees per pixel times
            // 150 gives 0.15 degrees.
            double suToDegree = _resolutionDP * _pixel;
            List<Tuple<Coordinate, Coordinate>> tupleList = new List<Tuple<Coordinate, Coordinate>>();
            foreach (Segment segment in _segments)
                tupleList.AddRange(segment.SubDivideDegree(suToDegree));
            _newVA = OTK.VboGeometries.Polylines.BuildSegmentPairLines(tupleList, _mapControl.WorldShape);
        }

        private bool UpdateShader()
        {
            // A pending rebuild replaces the active array, and the old array is disposed before
            // the swap.
            if (this._newVA != null)
            {
                _shader = (ShaderProgram)ShaderCache.GetOrCreateProgram(_mapControl.UniqueId, _newVA.IShaderType);
                if (this._vertexArray != null)
                    this._vertexArray.Dispose();
                this._vertexArray = this._newVA;
                this._vertexArray.Bind(_shader);
                this._newVA = null;
                return true;
            }
            // Nothing has been built yet, so Render draws nothing.
            if (this._vertexArray == null)
                return false;
            _shader = (ShaderProgram)ShaderCache.GetOrCreateProgram(_mapControl.UniqueId, _vertexArray.IShaderType);
            return true;
        }

        public void Render(List<Tuple<string, object>> shader_params)
        {
            if (!UpdateShader())
                return;
            var tupel = new Tuple<string, object>("MapOffset", _mapControl.WorldShape.Offset);
            _shader.SetUniforms(shader_params, new Tuple<string, object>[] { tupel });
            OTK.VboGeometries.Polylines.ApplyPointStyle(_shader, _vertexArray, _style, 1f, 3f);
        }

        public void Dispose()
        {
            if (this._vertexArray == null)
                return;
            // The active array is handed to the map control to dispose instead of being disposed
            // here.
            _mapControl.RegisterDisposable(this._vertexArray);
        }

        public bool HitTest(Vector3 rayInMicrons, Coordinate wgsRayClick, ref List<object> hits)
        {
            // Arrows never report hits.
            return false;
        }

        public Vector3 Size { get => size; set => size = value; }
        public bool Hidden { get => hidden; set => hidden = value; }
        public bool RenderLast { get => renderLast; set => renderLast = value; }
        public bool IsMouseOver { get => IsMouseOverProperty; set => IsMouseOverProperty = value; }
        public string Name { get => name; set => name = value; }
    }
}
