/*
 * Turns a set of line segments into a point cloud of dots and draws it with a point style.
 * OnSourceChanged stores the segments and the dots variant of the style, then builds a new vertex
 * array. AddChild rebuilds the array only when the map's resolution has changed. The rebuilt array
 * waits in _newVA until the next Render. OnSourceChanged must run before any rebuild, because the
 * build reads both _segments and _style.
 */
using OpenTK;
using LanraVia.Geo;
using LanraVia.Db;
using System.Collections.Generic;
using System;
using BelviVo;
using SylaNor.Maps.OTK;
using SylaNor.Maps.World;
using Imaging;

namespace SylaNor.Maps.Scene
{
		public class DotsRenderer : SylaNor.Maps.World.IRenderObject
		{
			private IMapControlQvx1 _mapControl;
			private LanraVia.Geo.Segments _segments;
			private IVertexArray _vertexArray;
			private IVertexArray _newVA;
			private ShaderProgram _shader;
			private IMarkStyle _style;
			/// <summary>
			/// Resolution the current dots were built for, compared by exact equality in AddChild.
			/// </summary>
			double _resolutionDP;
			int _pixel = 20;

			public DotsRenderer(IMapControlQvx1 mapControl)
			{
				_mapControl = mapControl;
			}

			public void OnSourceChanged(object o, WhatsChanging w_changed)
			{
				// The source is expected as a list holding the segments first and the style
				// second.
				var os = o as List<object>;
				_segments = os[0] as LanraVia.Geo.Segments; 
				IMarkStyle style = os [1] as IMarkStyle; 

				_style = (IMarkStyle) style.MarkStyleEx.GetExtraStyle(style, MarkStyleEx.WhichExtra.Dots);
				GenerateDotsVA ();
			}

			public void AddChild(IRenderObject renderObject, IntRect sz, bool dirty)
			{

				if (_resolutionDP == _mapControl.ResolutionDegreePerPixel)
					return;


				GenerateDotsVA();
			}

			void GenerateDotsVA()
			{
				_resolutionDP = _mapControl.ResolutionDegreePerPixel; // Local one includes zoom lader renderscale. The one without doesn't

				// use style for making point size as well
				float min_pointsize = LanraVia.Db.Style.StyleExtensions.StyleSizeToLinePixel (_style.Size1) * QvxApp.Settings.Maps.RenderScaleFactor;
				min_pointsize *= 5;

				// Simplification tolerance in degrees. For example, a size giving 2 pixels at
				// render scale 1 becomes 10 pixels, which at 0.001 degrees per pixel gives 0.01
				// degrees.
				double deg_for1Pixel = (_resolutionDP * min_pointsize);
				int noOfRendered;

				var s = _segments.ReducedSimple(deg_for1Pixel, out noOfRendered); // there are none, it's segments

				_newVA = OTK.VboGeometries.Polylines.BuildPointCloud(s, _mapControl.WorldShape); // generate dots from segments

			}
			public void Render(List<Tuple<string, object>> shader_params)
			{
				if (!process ())
					return;

				var pm = new Tuple<string, object>("offset", _mapControl.WorldShape.Offset);
				_shader.SetUniforms (shader_params, new[] { pm });

				OTK.VboGeometries.Polylines.ApplyPointStyle(_shader, _vertexArray, _style, 1, 3);

			}


			/// <summary>
			/// Returns true when there is something to draw. A pending array replaces the old one,
			/// which is disposed, and is bound to a shader fetched for this map control. With no
			/// pending array, an existing array is reused with its shader fetched again. Returns
			/// false when there is neither.
			/// </summary>
			private bool process()
			{
				if (_newVA == null)
				{
					if (_vertexArray != null)
					{
						_shader = (ShaderProgram)ShaderCache.GetOrCreateProgram(_mapControl.UniqueId, _vertexArray.IShaderType);
						return true;
					}
				}
				else
				{
					_shader = (ShaderProgram)ShaderCache.GetOrCreateProgram(_mapControl.UniqueId, _newVA.IShaderType);
					if (_vertexArray != null)
					{
						_vertexArray.Dispose();
					}
					_vertexArray = _newVA;
					_vertexArray.Bind(_shader);
					_newVA = null;
					return true;
				}
				return false; // state unchanged
			}



			public void Dispose()
			{
				if (_vertexArray!=null)
				{
					// Handed to the map control to release rather than disposed here.
					_mapControl.RegisterDisposable (_vertexArray);
				}
			}

		    public bool HitTest(Vector3 pos, Coordinate cPos, ref List<object> collisions) { return false; }

			public Vector3 Size { get; set; }
			public bool Hidden { get; set; }
			public bool RenderLast { get; set; } // Renders over other layers

			public bool IsMouseOver { get; set; }
			public string Name { get; set; }
		}
}
