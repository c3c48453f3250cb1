/*
 * Draws a dashboard panel as one textured quad: the text, and an optional icon, are rasterised
 * into a bitmap on the CPU, uploaded as a GL texture, and shown at X/Y. Property setters only
 * record what changed, in two dirty flags. Render then rebuilds lazily: it creates the GL objects,
 * redraws the texture if flagged, and moves the quad if flagged. Redrawing the texture can itself
 * resize or realign the panel, which flags a quad update in the same pass. Dispose frees the GL
 * resources and resets both flags so the next Render rebuilds them.
 */
using System;
using System.Collections.Generic;
using SylaNor.Maps.OTK;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using static SylaNor.Maps.OTK.HelperOGL;
using LanraVia;
using BelviVo;
using SylaNor.Maps.Scene;

using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Newtonsoft.Json;

namespace SylaNor.Maps.Dashboard
{
    public class DashTextPanel : IDashPanel
    {
		SharpfontLabelRenderer _labelRender;
		ShaderProgram _shader;

		/// <summary>
		/// Background colour for the panel. Its alpha of 200 is replaced by Alpha (default 128)
		/// each time the background is filled.
		/// </summary>
		protected Imaging.RgbaColor<byte> _backColor = new Imaging.RgbaColor<byte>(255, 255, 255, 200);
        protected Imaging.RgbaColor<byte> _foreColor = Imaging.RgbaColor<byte>.Black;
		protected bool _dontRender;
		protected int _padding = 2;

		VertexBuffer<TextureVertex> _vertexBuffer;
		VertexArray<TextureVertex> _vertexArray;

		Imaging.PixelImage _bmpTexture = null;
		int _textureId = 0;

		//inputs from game logic to define panel look
		string _text1 = null;
		Imaging.PixelImage _icon = null;

		/// <summary>
		/// Starts false, so no texture is built until something flags it, such as setting
		/// ViewportSize, Width, FontSize or the text.
		/// </summary>
		protected bool _needTextureUpdate = false;
		bool _needVertexbufferupdate;

		protected int RenderWidth { get { return _bmpTexture.Width; } }

		int _x;
		public virtual int X
		{
			get { return _x; }
			set
			{
				if (value != _x)
				{
					_x = value;
					_needVertexbufferupdate = true;
				}
			}
		}

		int _y;
		public virtual int Y
		{
			get { return _y; }
			set
			{
				if (value != _y)
				{
					_y = value;
					_needVertexbufferupdate = true;
				}
			}
		}

		int _ty = 0;
		public virtual int TopOffset
		{
			get { return _ty; }
			set
			{
				if (value != _ty)
				{
					_ty = value;
					_needVertexbufferupdate = true;
				}
			}
		}

		int _w;
		public virtual int Width
		{
			get { return _w; }
			set
			{
				// Width reads back the padded size. With _padding 2, setting 50 stores 54, and
				// setting 50 again compares 54 with 54 and does nothing.
				if (value + 2 * _padding != _w)
				{
                    // LimitDimensions turns negative values and values over 100000 into 0, so the
                    // stored width is then just the padding.
                    _w = LimitDimensions(value) + 2*_padding;
                    _needVertexbufferupdate = true;
					_needTextureUpdate = true;
				}
			}
		}

		int _h;
		public virtual int Height
		{
			get { return _h; }
			set
			{
				if (value + 2 * _padding != _h)
				{
					// Unlike Width, Height is not limited and does not flag a texture redraw. It
					// only moves the quad until the next redraw resizes the bitmap.
					_h = value + 2 * _padding;
					_needVertexbufferupdate = true;
				}
			}
		}

		int _alpha = 128;
		public virtual int Alpha
		{
			get { return _alpha; }
			set
			{
				if (value != _alpha)
				{
					_alpha = value;
					// The value is clipped after it is compared and stored, so 300 is kept as 255.
					HelperX.Clip(ref _alpha, 0, 255);
					_needTextureUpdate = true;
				}
			}
		}

		int _f;
		public virtual int FontSize
		{
			get { return _f; }
			set
			{
				if (value != _f)
				{
					_f = value;
					_needTextureUpdate = true;
				}
			}
		}

		int _i;
		public virtual int IconSize
		{
			get { return _i; }
			set
			{
				if (value != _i)
				{
					_needVertexbufferupdate = true;
					_i = value;
				}
			}
		}

		DashElementInfos _elementInfos;
		public virtual DashElementInfos ElementInfos
		{
			get { return _elementInfos; }
			set
			{
				_elementInfos = value;
			}
		}


		PanelAllign _allign;
		public virtual PanelAllign Allign
		{
			get { return _allign; }
			set
			{
				_allign = value;
			}
		}

        bool _hidden;
        public virtual bool Hidden
        {
            get { return _hidden; }
            set
            {
                _hidden = value;
            }
        }

        int LimitDimensions(int a)
        {
            if (a < 0)
                return 0;
            if (a > 100000) return 0;
            return a;
        }

        Imaging.IntRect _r;
        [Newtonsoft.Json.JsonIgnore]
        public virtual Imaging.IntRect ViewportSize
        {
            get { return _r; }
            set
            {
                if (value.Equals(_r))
                    return;
                _r = value;
                _needTextureUpdate = true;
                _needVertexbufferupdate = true;
            }
        }

		readonly DashElement _element;
		[Newtonsoft.Json.JsonIgnore]
		public virtual DashElement Element => _element;

		readonly List<DashElementInfos> _availableInfos;
		[Newtonsoft.Json.JsonIgnore]
		public virtual List<DashElementInfos> AvailableInfos => _availableInfos;

		DashPopupDelegate _popupFunc;
		[Newtonsoft.Json.JsonIgnore]
		public virtual DashPopupDelegate PopupFunc
		{
			get { return _popupFunc; }
			set
			{
				_popupFunc = value;
			}
		}

		object _popupFuncParams;
		[Newtonsoft.Json.JsonIgnore]
		public virtual object PopupFuncParams
		{
			get { return _popupFuncParams; }
			set
			{
				_popupFuncParams = value;
			}
		}

		bool _isInit;

		public void Init(bool forceInit)
		{
            // Runs the virtual Init once per instance. Passing forceInit repeats it, and Dispose
            // does not reset _isInit.
            if (_isInit && !forceInit)
                return;
            Init();
			_isInit = true;
		}

        internal virtual void Init()
        {
        }

	public IDashPanel Clone()
	{
		IDashPanel _panel;

		// Needs a public parameterless constructor on the concrete type. The copy goes through the
		// interface setters, so the clone's own dirty flags are set.
		_panel = (IDashPanel)Activator.CreateInstance(GetType());

		CopyPanelState(this, _panel, true);

		return _panel;
	}


	public static void CopyPanelState(object source, object target, bool copyPosition)
	{
		IDashPanel from = (IDashPanel)source;
		IDashPanel to = (IDashPanel)target;

		if (copyPosition)
		{
			to.X = from.X;
			to.Y = from.Y;
		}

		// Width, Height, text, icon and viewport are not copied. The target sizes itself on its
		// next texture redraw.
		to.FontSize = from.FontSize;
		to.IconSize = from.IconSize;
		to.ElementInfos = from.ElementInfos;
		to.Hidden = from.Hidden;
		to.Allign = from.Allign;
		to.Alpha = from.Alpha;
	}



	public virtual bool HitTest(int x, int y, ref List<object> hits)
	{
		// Hidden or non-rendered panels report no hit and add nothing to hits.
		if (Hidden)
			return false;

		if (_dontRender)
			return false;

		if (HelperX.IsBetween(x, X, X + Width))
		{
			if (HelperX.IsBetween(y, Y, Y + Height))
			{
				// The panel is wrapped before it is added, so callers see the wrapper in hits, not
				// the panel itself.
				hits.Add(new Imaging.WaypointPanel(this));
				return true;
			}
		}
		return false;
	}


		public virtual async Task ExecutePopupFunc(params object[] parameter)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetText(string text)
		{
			// Only a changed string flags a redraw. The icon setter below flags one every time.
			if (text != _text1)
			{
				_text1 = text;
				_needTextureUpdate = true;
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetIcon(Imaging.PixelImage icon)
		{
			_icon = icon;
			_needTextureUpdate = true;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		void RedoTexture()
		{
			int labelsizeheight;
			Imaging.PixelImage labelTexture;

			// Returns while the viewport is empty and leaves _needTextureUpdate set, so the next
			// Render tries again.
			if (ViewportSize.Width == 0 || ViewportSize.Height() == 0)
				return;

			// With no text, the element's string form is stored as the text itself, so later empty
			// checks no longer fire.
			if (string.IsNullOrEmpty(_text1))
				_text1 = Element.ToString();

			if (_labelRender == null)
                _labelRender = new SharpfontLabelRenderer();

			if (FontSize == 0)
				FontSize = 12;

			// Scales the font to screen pixels. For example, 12 × 1.5 gives 18, and that value
			// also sets the extra margins below.
			labelsizeheight = (int)(FontSize * QvxApp.Settings.Maps.RenderScaleFactor);

			_labelRender.SetStyle(labelsizeheight, 0, 0f);


			labelTexture = _labelRender.RenderMultiline(_text1, _foreColor);
			if (labelTexture == null)
				return;

			if (Allign.HasFlag(PanelAllign.DynamicWidth))
				Width = labelTexture.Width + labelsizeheight / 2;

			if (Allign.HasFlag(PanelAllign.DynamicHeight))
                Height = labelTexture.GetHeight() + labelsizeheight / 4;

			if (Height == 0)
				Height = labelTexture.GetHeight();


			// Edge anchoring runs after sizing so it uses the new Width and Height. Changing X and
			// Y here flags the quad update that Render performs right after this method.
			if (Allign.HasFlag(PanelAllign.Top))
				Y = ViewportSize.Height() - Height - TopOffset;

			if (Allign.HasFlag(PanelAllign.Right))
				X = ViewportSize.Width - Width;
			else if (Allign.HasFlag(PanelAllign.CenterHorizontally))
				X = ViewportSize.Width / 2 - Width / 2;
			
			// Must come after sizing, because it reallocates the bitmap to the current Width and
			// Height before anything is drawn.
			PrepareBackground();

			//first render icon, text is drawn over it
			if (_icon != null)
			{
				_bmpTexture.DrawCentered(_icon, 0, 0, false);
			}

			int labelHorpos;
			int labelVertpos;


			if (Allign.HasFlag(PanelAllign.CenterTextHorizontally))
				labelHorpos = (Width - labelTexture.Width) / 2;
			else
				labelHorpos = 0;


			if (Allign.HasFlag(PanelAllign.CenterTextVertically))
				labelVertpos = (Height - labelTexture.GetHeight()) / 2;
			else if (Allign.HasFlag(PanelAllign.AllignTextBottom))
				labelVertpos = Height - labelTexture.GetHeight() - 2;
			else
				labelVertpos = 1;


			// Padding offsets the label inside the bitmap, which is sized including the padding.
			_bmpTexture.DrawCentered(labelTexture, labelHorpos + _padding, labelVertpos + _padding, false); 

			//then copy it to GL texture
			ReleaseTexture();
			_textureId = _bmpTexture.UploadTexture(true, false);
			
			_needTextureUpdate = false;

			// Shared by all panels, so it holds only the most recently uploaded texture.
			debugpaneltextureid = _textureId;
		}

		public static int debugpaneltextureid { get; set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		void PrepareBackground()
		{
			Imaging.RgbaColor<byte> backcolor;

			// Reuses the bitmap when its size still matches and allocates a new one only after a
			// resize. Either way it is refilled, which clears the previous icon and text.
			if (_bmpTexture == null)
			{
				_bmpTexture = new Imaging.PixelImage(Width, Height);
			}
			else if (_bmpTexture.Width != Width || _bmpTexture.GetHeight() != Height)
			{
				ReleaseBitmap();
				_bmpTexture = new Imaging.PixelImage(Width, Height);
			}

			backcolor = _backColor;
			backcolor.Alpha = (byte)Alpha;

			_bmpTexture.FillWith(backcolor);
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPosition(int x, int y)
		{
			// x and y are deltas, not absolute coordinates.
			X = X + x;
			Y = Y + y;
			ClampToViewport();

			// Snaps the Right and Top flags to whether the panel now sits exactly on that edge.
			// With a viewport 800 wide and Width 104, X 696 sets Right, so later redraws keep it
			// anchored there.
			Allign = ((System.Enum)Allign).SetOrClearFlag(PanelAllign.Right, X == ViewportSize.Width - Width);
			Allign = ((System.Enum)Allign).SetOrClearFlag(PanelAllign.Top, Y == ViewportSize.Height() - Height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ClampToViewport()
		{
			//stay far left if panel bigger than screen
			if (X <= 0)
				X = 0;
			else if (X + Width >= ViewportSize.Width)
				X = ViewportSize.Width - Width;

			// Y is clamped at 0 first and then at the top edge. A panel taller than the viewport
			// therefore ends at ViewportSize.Height() - Height, which can be negative.
			if (Y <= 0)
				Y = 0;

			if (Y + Height >= ViewportSize.Height())
				Y = ViewportSize.Height() - Height;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateVertexBuffer()
		{
			ClampToViewport();
			// Vertex indices must match the order used by AddVertex in EnsureGlObjects: top-left,
			// top-right, bottom-right, bottom-left.
			_vertexBuffer.MoveVertex(0, new Vector3(X, Y, 0f));
			_vertexBuffer.MoveVertex(1, new Vector3((float)(X + Width), (float)Y, 0f));
			_vertexBuffer.MoveVertex(2, new Vector3((float)(X + Width), (float)(Y + Height), 0f));
			_vertexBuffer.MoveVertex(3, new Vector3((float)X, (float)(Y + Height), 0f));
			_vertexArray.Bind(_shader);
			_needVertexbufferupdate = false;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		void EnsureGlObjects()
		{
			// Lets subclasses run their Init before the first draw.
			Init(false);

		    if (_shader == null)
			{
				_shader = new ShaderProgram(new ShaderTexture());
			}

			if (_vertexBuffer == null)
			{
				// Twenty bytes per vertex and four vertices, matching the attribute layout below.
				_vertexBuffer = new VertexBuffer<TextureVertex>(20, 4, 2);

				_vertexBuffer.AddVertex(new TextureVertex(new Vector3(X, Y, 0f), new Vector2(0f, 1f)));  //top-left
				_vertexBuffer.AddVertex(new TextureVertex(new Vector3(X + Width, Y, 0f), new Vector2(1f, 1f))); //top-right
				_vertexBuffer.AddVertex(new TextureVertex(new Vector3(X + Width, Y + Height, 0f), new Vector2(1f, 0f))); //bottom-right
				_vertexBuffer.AddVertex(new TextureVertex(new Vector3(X, Y + Height, 0f), new Vector2(0f, 0f))); //bottom-left

				// The quad was just built from the current X, Y, Width and Height, so a pending
				// move is already applied.
				_needVertexbufferupdate = false;

				// As a triangle strip, 0-3-1 and 3-1-2 cover the quad with two triangles.
				ushort[] b = new ushort[] { 0, 3, 1, 2 };
				_vertexBuffer.AssignIndices(b, BeginMode.TriangleStrip);

				//sizeof(TextureVertex) = 20
				_vertexArray = new VertexArray<TextureVertex>
					(_vertexBuffer, new VertexAttribute[]
					{
						new VertexAttribute(Imaging.StringResources.aJl2(48748), 3, VertexAttribPointerType.Float, 20, 0, false),
						new VertexAttribute((string)Imaging.StringResources.aJl2(48834), 2, VertexAttribPointerType.Float, 20, 12, false)
					});
				_vertexArray.Bind(_shader);
			}

			HelperOGL.DoNothing();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Render(List<Tuple<string, object>> shader_params)
		{
			if (Hidden || _dontRender)
				return;

			EnsureGlObjects();
			// Uniforms are set on every call, before any rebuild or draw.
			_shader.SetUniforms(shader_params);

			// The texture goes first because it can change size and position, and the vertex check
			// below then picks those changes up in the same frame.
			if (_needTextureUpdate)
				RedoTexture();

			if (_needVertexbufferupdate)
				UpdateVertexBuffer();

			GL.BindTexture(TextureTarget.Texture2D, _textureId);
			HelperOGL.DoNothing();
			_vertexArray.Render();
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			try
			{
				if (_shader != null)
					_shader.DeleteProgram();
				_shader = null;
				HelperOGL.DisposeTextureVertices(ref _vertexArray);
				_vertexBuffer = null;
			}
			catch (Exception)
			{
			}

			ReleaseBitmap();
			ReleaseTexture();

			// With the objects nulled and both flags set, the next Render rebuilds everything from
			// scratch.
			_needTextureUpdate = true;
			_needVertexbufferupdate = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ReleaseBitmap()
		{
			if (_bmpTexture != null)
			{
				_bmpTexture = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ReleaseTexture()
		{
			// Works on the field by reference, so the helper can update _textureId itself.
			HelperOGL.DeleteTextureHandle(ref _textureId);
        }
}

}
