/*
 * Draws a screen crosshair as two OpenGL line segments: a vertical line through the centre x and a
 * horizontal line through the centre y. The shader and vertex buffers are created lazily on the
 * first visible Render. OnSourceChanged supplies the centre and the size. If it arrives while the
 * crosshair is hidden or before the buffers exist, it is kept as pending and replayed at the next
 * Render. The lines are drawn with depth testing off and RenderLast set.
 */
using System;
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;
using OpenTK;
using OpenTK.Graphics;
using LanraVia;
using LanraVia.Geo;
using LanraVia.Db;
using Imaging;

using SylaNor.Maps;
using SylaNor.Maps.World;
using SylaNor.Maps.OTK;



namespace SylaNor.World
{
	public class Crosshair : IRenderObject
	{
		Color4 _color;



		VertexBuffer<ColouredVertex> _vertexBuffer;
		VertexArray<ColouredVertex> _vertexArray;

		ShaderProgram _shader;
		IMapControlQvx1 _mapControl;

		object _pendingSender;
		WhatsChanging _pendingChange;



		public Crosshair(IMapControlQvx1 mapControl, bool visible)
		{
			_mapControl = mapControl;
			RenderLast = true;
			Hidden = !visible;
		}

		private void CreateMap()
		{
			if (_shader==null)
				_shader=new ShaderProgram(new ShaderColor());

			if (_vertexBuffer != null)
				return;

			_color = Color4.Gray;
			// Four vertices of 28 bytes each, made of three position floats and four colour floats
			// (12 + 16 bytes), with ushort indices. The positions start at zero until
			// OnSourceChanged fills them in.
			_vertexBuffer = new VertexBuffer<ColouredVertex>(28, 4, sizeof(ushort));
			_vertexBuffer.SetValue(new ColouredVertex(Vector3.Zero, _color));
			_vertexBuffer.SetValue(new ColouredVertex(Vector3.Zero, _color));
			_vertexBuffer.SetValue(new ColouredVertex(Vector3.Zero, _color));
			_vertexBuffer.SetValue(new ColouredVertex(Vector3.Zero, _color));

			// Drawn as Lines, indices 0-1 form the vertical segment and indices 2-3 form the
			// horizontal one.
			ushort[] data=new ushort[]{0,1,2,3};
			_vertexBuffer.ArrayData(data,BeginMode.Lines);

			_vertexArray=new VertexArray<ColouredVertex>(_vertexBuffer,new VertexAttribute[]
			{
				new VertexAttribute("vert", 3, VertexAttribPointerType.Float, 28, 0, false),
				new VertexAttribute("col", 4, VertexAttribPointerType.Float, 28, 3*4, false),
			});
			_vertexArray.Bind(_shader);
		}

		public void Render(List<Tuple<string, object>> shader_params)
		{
			if (Hidden)
				return ;

			CreateMap();

			// Replays a change that arrived while the crosshair was hidden or before its buffer
			// existed.
			if (_pendingSender != null)
				OnSourceChanged(_pendingSender, _pendingChange);

			_shader.SetUniforms(shader_params);

			GL.LineWidth(1.0f);
			HelperOGL.DoNothing();

			// Depth testing is switched off for this draw so scene geometry cannot cover the
			// crosshair, then switched back on.
			GL.Disable(EnableCap.DepthTest);

			_vertexArray.Render();

			GL.Enable(EnableCap.DepthTest);
		}

		public void OnSourceChanged(object sender, WhatsChanging w)
		{
			// The change is stored first and cleared only once it is actually applied below.
			_pendingSender = sender;
			_pendingChange = w;
			if (Hidden || _vertexBuffer == null)
				return;
			_pendingSender = null;

			// The sender must be a List<int> ordered as centre x, centre y, width and height. For
			// example, [400,300,800,600] gives a vertical line at x=400 from y 0 to 600 and a
			// horizontal line at y=300 from x 0 to 800.
			List<int> list=(List<int>)sender;
			var width=list[2];
			var height=list[3];
			var cy=list[1];
			var cx=list[0];
			 
			Vector3 v = new Vector3(cx, 0, 0);
			_vertexBuffer.SetValue(0, v);

			v = new Vector3(cx, height, 0);
			_vertexBuffer.SetValue(1, v);

			v = new Vector3(0, cy, 0);
			_vertexBuffer.SetValue(2, v);

			v = new Vector3(width, cy, 0);
			_vertexBuffer.SetValue(3, v);

			_vertexArray.Bind(_shader);

		}

		public void Dispose()
		{
			// _vertexArray stays null until CreateMap has run, which happens only on a Render
			// while the crosshair is visible.
			if (_vertexArray!=null)
			{
				_vertexArray.Dispose();
			}
		}

		public bool Hidden
		{
			get;
			set;
		}
		
		public bool RenderLast
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}
 
		public Vector3 Size
		{
			get;
			set;
		}

		public bool IsMouseOver
		{
			get;
			set;
		}

		public void AddChild(IRenderObject form, IntRect context, bool retain_visibility)
		{

		}

		public bool HitTest(Vector3 pos, Coordinate geoPos, ref List<object> someData)
		{
			// Always returns false, so hit tests pass through the crosshair.
			return false;
		}

	}

}
