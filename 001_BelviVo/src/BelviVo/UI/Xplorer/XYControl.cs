/*
 * Shows the selected tracks or routes, or the parent of selected track or route points, as an XY
 * diagram inside a lazily created tab page. LoadCurves builds the curve list from the selection,
 * and Render lays the curves out into a Diagram sized by the current zoom. Render then draws
 * curves, axes, grid and cursor into a Skia scene and copies the pixels into the ImageView. Mouse
 * and key handlers change the shared zoom, offset and cursor fields and then render again. The
 * cursor is synchronised both ways with the map cursor and with the selected list item.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Eto.Drawing;
using Eto.Forms;

using Imaging;

using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Maps;
using LanraVia.Qmv;
using LanraVia.Xy;

using BelviVo.UI.Icons;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer.Dialogs;

using SylaNor.Maps.Scene;
using SylaNor.Maps.Source;

using static BelviVo.UI.EtoHelper;

namespace BelviVo.UI.Xplorer
{
	public class XYControl : LazyTabPage, IDetails
	{
		/// <summary>
		/// These styles are static and shared by every instance; their Draworder is passed as the
		/// layer argument whenever an entity is added to the scene.
		/// </summary>
		readonly static SingleStyle axisbackground = new SingleStyle { Color = HelperX.Rgb2Color( 235, 235, 235 ), Flagstyle = 1, Draworder = 9 };
		readonly static SingleStyle gridlinestyle = new SingleStyle { Color = HelperX.Rgb2Color( 205, 205, 205 ), Dashes = new[] { 10, 10 }, Size = 1, Flagstyle = 0, Draworder = 1 };
		readonly static SingleStyle cursorstyle = new SingleStyle { Color = HelperX.Rgb2Color( 178, 0, 255 ), Flagstyle = 0, Draworder = 4 };

		/// <summary>
		/// All three label styles share Draworder 10, so Render uses labelfontcenter.Draworder as
		/// the layer for any of them.
		/// </summary>
		readonly static SingleStyle labelfontcenter = new SingleStyle { Color = HelperX.Rgb2Color( 0, 0, 0 ), Size = 10, Flagstyle = 5, Draworder = 10 };
		readonly static SingleStyle labelfontleft = new SingleStyle { Color = HelperX.Rgb2Color( 0, 0, 0 ), Size = 10, Flagstyle = 5, Draworder = 10, TextAlign = TextAlign.Left };
		readonly static SingleStyle labelfontright = new SingleStyle { Color = HelperX.Rgb2Color( 0, 0, 0 ), Size = 10, Flagstyle = 5, Draworder = 10, TextAlign = TextAlign.Right };
		readonly static SingleStyle cursorfont = new SingleStyle { Color = HelperX.Rgb2Color( 178, 0, 255 ), Color2 = HelperX.Rgb2Color( 255, 255, 255 ), Size = 10, Size2 = 5, Flagstyle = 5, Draworder = 10 };

		DetailsControl _details;
		Selection _selection;
		List<Curve> _curves;
		CurvePointInfo _cursor;
		Panel _panelGraph;
		ImageView _imgGraph;
		Diagram _diagram;
		/// <summary>
		/// Passed to Curve.CreateCurves and toggled from the options menu; data-driven diagram
		/// settings can overwrite it in LoadCurves.
		/// </summary>
		bool _yStart0 = true;
		bool _linkListPointCursor = true;
		bool _linkMapCursor = true;
		XAxisMode _xMode = XAxisMode.Distance;
		YAxisMode _yMode;
		bool _noOptions;
		/// <summary>
		/// Horizontal zoom factor, kept by Zoom within 1.._zoomMax.
		/// </summary>
		float _zoom = 1;
		float _zoomMax = 5;
		/// <summary>
		/// Horizontal pan in pixels, always between -(_widthGraph * _zoom - _widthGraph) and 0 as
		/// enforced by SetOffset.
		/// </summary>
		float _offsetX;
		/// <summary>
		/// Set while dragging so that OnMouseUp does not treat the end of a drag as a cursor click.
		/// </summary>
		bool _scrolled = false;
		/// <summary>
		/// Last mouse position seen during a drag; each move pans by the difference to it.
		/// </summary>
		PointF _p0;
		/// <summary>
		/// True when the selection consists of route or track points, in which case the curves
		/// belong to the parent selection.
		/// </summary>
		bool _pointsMode;
		/// <summary>
		/// UID of the parent whose curves are loaded; lets LoadCurves skip rebuilding when only the
		/// selected point changes.
		/// </summary>
		UID _pointsParentUid;
		/// <summary>
		/// Static, so curve visibility chosen in one diagram, keyed by mark name, carries over to
		/// later loads and other instances.
		/// </summary>
		static Dictionary<string, bool> _prevVisible;

		#region looks
		#region rendering variables
		/// <summary>
		/// Left axis strip width and bottom axis strip height are fixed in Render (60 and 40 px);
		/// graph sizes are derived from the panel there and read by mouse, zoom and cursor code.
		/// </summary>
		int _widthY;//distance from left end of imageview
		int _heightX;
		int _heightGraph;
		int _widthGraph;
		int _heightWindow;
		#endregion
		XYMapSource _graph;
		IRenderScene _scene;

		#endregion


		/// <summary>
		/// Subscribes to the global map cursor event and defers building the controls to
		/// CreateContent via CreateContentFunc.
		/// </summary>
		public XYControl( DetailsControl a )
		{
			_details = a;
			_selection = _details?._selection;
			_imgGraph = new ImageView();
			Text = AppResources.Diagram;
			MapCursor.OnCursorChanged += OnMapCursorChanged;
			CreateContentFunc = CreateContent;
		}


		#region cursor
		/// <summary>
		/// Maps a map cursor position onto the diagram by hit-testing it against the first selected
		/// track's segments and taking the point with the returned index on the first curve. UiX is
		/// divided by the zoom because the cursor is stored unzoomed and RenderCursor multiplies it
		/// back. Render is invoked through the application so it runs on the UI thread.
		/// </summary>
		void OnMapCursorChanged( Coordinate a, double _ )
		{
			int i;
			if ( NoCurves )
				return;
			i = ( (Segments)_selection.MarkExFirstItem.Track ).HitLine( a, _, true );
			if ( i == -1 )
				return;

			_cursor = _diagram.GetCurvePointInfoIndex( _curves[0], i );

			_cursor.UiX /= _zoom;

			Application.Instance.Invoke( Render );
		}

		/// <summary>
		/// No curves to visualize
		/// </summary>
		bool NoCurves =>
			_curves == null || _curves.Count <= 0 ||
			_panelGraph?.Width <= 0 || _panelGraph?.Height <= 0; 
		#endregion

		#region implement/override stuff

		/// <summary>
		/// Only flags the page; the reload happens in TabSelected or Refresh.
		/// </summary>
		public void SaveChanges( ref WhatsChanging a ) => NeedRefresh = true;

		internal override void TabSelected()
		{
			base.TabSelected();
			if ( NeedRefresh )
				Refresh();
		}

		/// <summary>
		/// Builds curves and draws them before the base lazy-load handling runs.
		/// </summary>
		internal override void LazyLoad()
		{
			LoadCurves();
			Render();
			base.LazyLoad();
		}


		/// <summary>
		/// A new empty list on every access: this page adds no toolbar commands.
		/// </summary>
		List<Command> IDetails.ToolbarCommands => new List<Command>();

		/// <summary>
		/// Options button with the context menu
		/// </summary>
		private Button CreateOptionsButton()
		{
			Button b;
			// The menu is rebuilt on every click so check marks reflect the current modes and
			// visibility. Visibility entries appear only for more than one curve; axis, zero-start
			// and export entries are hidden when the loaded data disabled the menu; heart rate and
			// cadence entries only appear for tracks. The menu is shown only if it has at least
			// one item.
			var optionsbutton = new SyncButton { Style = StringResources.aJl2( 23790 ), ToolTip = StringResources.aJl2( 38454 ), Image = IconFactory.GetToolbarBitmap( StringResources.aJl2( 38502 ), 0, 2 ) };
            optionsbutton.Size = ButtomImageSize;
            optionsbutton.Click += ( s, e ) =>
			{
				var ctxMenu = new ContextMenuEx();
                if ( _curves.Count > 1 )
                {
                    foreach ( var item in _curves )
                    {
                        var menu = new CheckMenuItem
                        {
                            Text = item.Mark.Name
                        };
                        menu.Checked = item.Visible;
                        menu.Click += ( s2, e2 ) =>
                        {
                            item.Visible = !item.Visible;
                            // Records visibility of all curves, not just the toggled one, so a
                            // later LoadCurves restores the whole set.
                            _prevVisible = new Dictionary<string, bool>();
                            foreach ( var el in _curves )
                            {
                                _prevVisible[el.Mark.Name] = el.Visible;
                            }
                            Render();
                        };
                        ctxMenu.Items.Add( menu );
                    }
                }
                if ( !_noOptions )
                {
                    if ( _curves.Count > 1 )
                        ctxMenu.Items.Add( new SeparatorMenuItem() );

                    {
                        // Each X axis entry keeps the current Y mode and zero-start flag and
                        // changes only the X mode; SetAxisModes reloads the curves.
                        var b2 = new CheckMenuItem { Text = string.Format( AppResources.TextAxis, StringResources.aJl2( 31310 ) ) + StringResources.aJl2( 588 ) + AppResources.NaviDistance };
                        b2.Checked = _xMode == XAxisMode.Distance;
                        b2.Click += ( s2, e2 ) => SetAxisModes( XAxisMode.Distance, _yMode, _yStart0 );
                        ctxMenu.Items.Add( b2 );
                    }
                    {
                        var b2 = new CheckMenuItem { Text = string.Format( AppResources.TextAxis, StringResources.aJl2( 31310 ) ) + StringResources.aJl2( 588 ) + AppResources.ParameterTime };
                        b2.Checked = _xMode == XAxisMode.Timestamp;
                        b2.Click += ( s2, e2 ) => SetAxisModes( XAxisMode.Timestamp, _yMode, _yStart0 );
                        ctxMenu.Items.Add( b2 );
                    }
                    {
                        var b2 = new CheckMenuItem { Text = string.Format( AppResources.TextAxis, StringResources.aJl2( 31310 ) ) + StringResources.aJl2( 588 ) + AppResources.TextDuration2 };
                        b2.Checked = _xMode == XAxisMode.Duration;
                        b2.Click += ( s2, e2 ) => SetAxisModes( XAxisMode.Duration, _yMode, _yStart0 );
                        ctxMenu.Items.Add( b2 );
                    }
                    ctxMenu.Items.Add( new SeparatorMenuItem() );

                    {
                        // Y axis entries keep the current X mode and zero-start flag.
                        var b2 = new CheckMenuItem
                        {
                            Text = string.Format( AppResources.TextAxis, StringResources.aJl2( 223232 ) ) + StringResources.aJl2( 588 ) + AppResources.ParameterSpeed
                        };
                        b2.Checked = _yMode == YAxisMode.Speed;
                        b2.Click += ( s2, e2 ) => SetAxisModes( _xMode, YAxisMode.Speed, _yStart0 );
                        ctxMenu.Items.Add( b2 );
                    }
                    {
                        var b2 = new CheckMenuItem()
                        {
                            Text = string.Format( AppResources.TextAxis, StringResources.aJl2( 223232 ) ) + StringResources.aJl2( 588 ) + AppResources.ParameterAlt
                        };
                        b2.Checked = _yMode == YAxisMode.Altitude;
                        b2.Click += ( s2, e2 ) => SetAxisModes( _xMode, YAxisMode.Altitude, _yStart0 );
                        ctxMenu.Items.Add( b2 );
                    }
                    {
                        var b2 = new CheckMenuItem
                        {
                            Text = string.Format( AppResources.TextAxis, StringResources.aJl2( 223232 ) ) + StringResources.aJl2( 588 ) + AppResources.CumAltsUp
                        };
                        b2.Checked = _yMode == YAxisMode.CumAltsUp;
                        b2.Click += ( s2, e2 ) => SetAxisModes( _xMode, YAxisMode.CumAltsUp, _yStart0 );
                        ctxMenu.Items.Add( b2 );
                    }
                    {
                        var b2 = new CheckMenuItem
                        {
                            Text = string.Format( AppResources.TextAxis, StringResources.aJl2( 223232 ) ) + StringResources.aJl2( 588 ) + AppResources.CumAltsDown
                        };
                        b2.Checked = _yMode == YAxisMode.CumAltsDown;
                        b2.Click += ( s2, e2 ) => SetAxisModes( _xMode, YAxisMode.CumAltsDown, _yStart0 );
                        ctxMenu.Items.Add( b2 );
                    }
                    if ( _selection.IsTracks )
                    {
                        {
                            var b2 = new CheckMenuItem { Text = string.Format( AppResources.TextAxis, StringResources.aJl2( 223232 ) ) + StringResources.aJl2( 588 ) + AppResources.TextHeartbeats };
                            b2.Checked = _yMode == YAxisMode.Heartbeats;
                            b2.Click += ( s2, e2 ) => SetAxisModes( _xMode, YAxisMode.Heartbeats, _yStart0 );
                            ctxMenu.Items.Add( b2 );
                        }
                        {
                            var b2 = new CheckMenuItem { Text = string.Concat( string.Format( AppResources.TextAxis, StringResources.aJl2( 223232 ) ), StringResources.aJl2( 588 ), AppResources.TextCadence ) };
                            b2.Checked = _yMode == YAxisMode.Cadence;
                            b2.Click += ( s2, e2 ) => SetAxisModes( _xMode, YAxisMode.Cadence, _yStart0 );
                            ctxMenu.Items.Add( b2 );
                        }
                    }
                    ctxMenu.Items.Add( new SeparatorMenuItem() );
                    {
                        // Toggles only the zero-start flag, reloading curves with the same axis
                        // modes.
                        var b2 = new CheckMenuItem { Text = string.Format( AppResources.TextAxis, StringResources.aJl2( 223232 ) ) + StringResources.aJl2( 223238 ) };
                        b2.Checked = _yStart0;
                        b2.Click += ( s2, e2 ) => SetAxisModes( _xMode, _yMode, !_yStart0 );
                        ctxMenu.Items.Add( b2 );
                    }
                    ctxMenu.Items.Add( new SeparatorMenuItem() );
                    {
                        var export = new ButtonMenuItem { Text = StringResources.aJl2( 31256 ) };
                        // Disabled when there is nothing to export, since Export names the file
                        // after the first curve.
                        export.Enabled = _curves != null && _curves.Count > 0;
                        export.Click += ( s2, e2 ) => Export();
                        ctxMenu.Items.Add( export );
                    }
                }
                if ( ctxMenu.Items.Count > 0 )
					ctxMenu.ShowMenu( optionsbutton );
			};



			b = optionsbutton;
			return b;
		}

		/// <summary>
		/// Export shown image to file
		/// </summary>
		void Export()
		{
			// The picker result is cast to string; a null or empty result means the dialog was
			// cancelled. The currently displayed bitmap, already rendered, is saved as TIFF.
			var sfd = (string)SaveFileDialogEx.PickSaveFile( FileDialogPurpose.SaveScreenshot, StringResources.aJl2( 38524 ), StringResources.aJl2( 38588 ) + _curves[0].Mark.Name, this );
			if ( string.IsNullOrEmpty( sfd ) )
				return;
			( _imgGraph.Image as Bitmap ).Save( sfd, ImageFormat.Tiff );
		}
		#endregion






		/// <summary>
		/// Arrow keys pan by a tenth of the image width, with Down moving the offset towards 0. The
		/// Plus and Minus key codes reset zoom to 1 through Zoom(0); only the typed '+' and '-'
		/// characters step the zoom.
		/// </summary>
		void OnKeyDown( object a, KeyEventArgs b )
		{
			switch ( b.Key )
			{
				case Keys.Down:
					MoveGraph( _imgGraph.Width / 10 );
					b.Handled = true;
					break;
				case Keys.Up:
					MoveGraph( -_imgGraph.Width / 10 );
					b.Handled = true;
					break;
				case Keys.Minus:
				case Keys.Plus:
					Zoom( 0 );
					b.Handled = true;
					break;
				default:
					switch ( b.KeyChar )
					{
						case '+': Zoom( 1.1f ); b.Handled = true; break;
						// 0.9090909 is 1/1.1, so one zoom out undoes one zoom in.
						case '-': Zoom( 0.9090909f ); b.Handled = true; break;
					}
					break;
			}
		}





		#region mouse events

		/// <summary>
		/// rec left mouse down event
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		void OnMouseDown( object a, MouseEventArgs b )
		{
			// A fresh press is treated as a click until OnMouseMove reports movement.
			_scrolled = false;
			//drag and drop for image on left mouse down - start point
			if ( b.Buttons == MouseButtons.Primary )
				_p0 = b.Location;
		}

		/// <summary>
		/// rec left mouse up event
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		void OnMouseUp( object a, MouseEventArgs b )
		{
			//dragging ended - remove status variable dragging
			if ( _scrolled )
				_scrolled = false;
			else
			{
				//cursor changes
				if ( NoCurves || _diagram == null )
					return;
				// Converts the click to zoomed graph coordinates: with widthY 60 and offset -100,
				// a click at x 260 gives 260 - 60 + 100 = 300. Dividing by the zoom then stores
				// the unzoomed position.
				_cursor = _diagram.GetCurvePointInfo( _curves, b.Location.X - _widthY - _offsetX, b.Location.Y );
				_cursor.UiX /= _zoom;

				// Depending on the link flags, the click also selects the matching list point and
				// moves the map cursor without recentring.
				if ( _linkListPointCursor )
					_details?.SelectXplorerItem( _cursor.PointIndex );
				//cursor changes event notify
				if ( _linkMapCursor )
				{
					NotifyMapCursor( false );
				}
				Render();
			}
		}

		/// <summary>
		/// rec double left down event
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		void OnMouseDoubleClick( object a, MouseEventArgs b )
		{
			// The cursor was already set by the preceding mouse up; this recentres the map on it
			// if it is off-screen. In points mode the list item is also selected.
			NotifyMapCursor( true );
			SetCursorFromPoint( b.Location );
		}

		/// <summary>
		/// Does nothing outside points mode; otherwise repeats the click-to-cursor conversion of
		/// OnMouseUp and selects the point in the list.
		/// </summary>
		void SetCursorFromPoint( PointF a )
		{
			if ( !_pointsMode )
				return;
			_cursor = _diagram.GetCurvePointInfo( _curves, a.X - _widthY - _offsetX, a.Y );
			_cursor.UiX /= _zoom;
			_details?.SelectXplorerItem( _cursor.PointIndex );
		}
		/// <summary>
		/// The handler is detached while the map cursor is set, so this control does not react to
		/// the change it caused itself. The argument asks to recentre the map when the cursor lies
		/// outside the visible area.
		/// </summary>
		void NotifyMapCursor( bool a )
		{
			//event notify new cursor position
			var mapsControl = QvxApp.MapsManager.Active;
			IMapControlQvm3 mapControlQvm3 = mapsControl?._mapControlQvm3;
			if ( mapsControl == null )
				return;
			MapCursor.OnCursorChanged -= OnMapCursorChanged;
			mapControlQvm3.CursorLocation = _cursor.Coordinate;
			if ( a && !mapControlQvm3.CurrentVisibleMapDetail.IsPointIn( _cursor.Coordinate, 0.0 ) )
				mapControlQvm3.Center = _cursor.Coordinate;
			MapCursor.OnCursorChanged += OnMapCursorChanged;
		}

		/// <summary>
		/// Event: mouse left button down + event left moved - x-axis changed, redraw image.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		void OnMouseMove( object a, MouseEventArgs b )
		{
			//drag and drop for image on mouse left down and mouse move - item show
			if ( b.Buttons != MouseButtons.Primary )
				return;
			// Pans by the horizontal distance since the last event; vertical movement is ignored.
			var p = b.Location;
			var delta = p.X - _p0.X;
			if ( delta == 0 )
				return;

			// Updating the start point makes each move incremental instead of cumulative from the
			// press.
			_p0 = b.Location;
			MoveGraph( delta );
			_scrolled = true;
		}

		/// <summary>
		/// rec mouse scroll event
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		void OnMouseWheel( object a, MouseEventArgs b )
		{
			var p = b.Location;
			// Mouse x relative to the graph's left edge, used as the fixed point of the zoom;
			// wheel up zooms in, wheel down zooms out and zero delta does nothing.
			float centerx = p.X - _widthY;
			var delta = b.Delta;
			if ( delta.Height > 0 )
				Zoom( 1.1f, centerx );
			else
				if ( delta.Height >= 0 )
				return;
			else
				Zoom( 0.9090909f, centerx );
		}

		/// <summary>
		/// A factor of 0 resets to 1; other results below 1 are raised to 1 and above _zoomMax
		/// lowered to it, and an unchanged zoom returns early. The offset is recomputed so the
		/// graph point under centerx stays put: at zoom 1 to 1.1, centerx 200 and offset 0, num3 =
		/// -(200 * 1.1 - 200) = -20, and 200 * 1.1 - 20 = 200. A centerx of 0 falls back to the
		/// middle of the graph.
		/// </summary>
		void Zoom( float factor, float centerx = 0 )
		{
			float zoomNew;
			if ( factor == 0 )
				zoomNew = 1;
			else if ( _zoom * factor >= 1 )
				zoomNew = _zoom * factor;
			else
				zoomNew = 1;

			if ( zoomNew > _zoomMax )
				zoomNew = _zoomMax;
			if ( zoomNew == _zoom )
				return;

			if ( centerx == 0 )
				centerx = _widthGraph / 2;
			var posx = centerx;
			var offsetx = -_offsetX;
			var num1 = _zoom;
			var num2 = zoomNew;
			var num3 = -( ( posx + offsetx ) * ( num2 / num1 ) - posx );
			_zoom = zoomNew;
			// SetOffset may clamp the value; rendering is needed anyway because the zoom changed.
			SetOffset( num3 );
			Render();
		}

		/// <summary>
		/// Move graph image horizontaly
		/// </summary>
		/// <param name="a"></param>
		void MoveGraph( float a )
		{
			// Rendering is skipped when the clamp leaves the offset unchanged, e.g. panning right
			// while already at 0.
			if ( a == 0 )
				return;
			float offsetX;
			offsetX = _offsetX;
			offsetX += a;
			if ( !SetOffset( offsetX ) )
				return;
			Render();
		}

		/// <summary>
		/// image offset
		/// </summary>
		/// <param name="a"></param>
		bool SetOffset( float a )
		{
			// Clamp to [-(width * zoom - width), 0]: with width 500 and zoom 1.5 the offset ranges
			// from -250 to 0; at zoom 1 no panning is possible. Returns whether the offset
			// changed.
			if ( a > 0 )
				a = 0;
			var num = -(_widthGraph * _zoom - _widthGraph);
			if ( a < num )
				a = num;
			if ( a == _offsetX )
				return false;
			_offsetX = a;
			return true;
		}

		/// <summary>
		/// reset zoom and offset
		/// </summary>
		void ResetZoom()
		{
			// Does not render; callers render after reloading.
			_offsetX = 0;
			_zoom = 1;
		}

		#endregion


		/// <summary>
		/// new data fetch
		/// </summary>
		public void Refresh()
		{
			// Before the lazy load nothing is fetched and NeedRefresh stays set, so the reload
			// happens later.
			if ( NeedLazyLoad )
				return;

			NeedRefresh = false;
			LoadCurves();
			Render();
		}

		/// <summary>
		/// No-op if nothing changes. Clearing _pointsParentUid forces LoadCurves to rebuild even
		/// when the same point parent is selected.
		/// </summary>
		void SetAxisModes( XAxisMode a, YAxisMode b, bool c )
		{
			if ( a == _xMode && b == _yMode && c == _yStart0 )
				return;

			_xMode = a;
			_yMode = b;
			_yStart0 = c;
			_pointsParentUid = null;
			LoadCurves();
			Render();
		}

		/// <summary>
		/// Fetch new graph data and create new curves
		/// </summary>
		void LoadCurves()
		{
			try
			{
				// The selection is re-read from the details control each time, as it may have
				// changed since construction.
				_selection = _details?._selection;

				_graph = new XYMapSource();
				_noOptions = false;

				#region get curves
				Selection selection;
				// For point selections the diagram shows the parent. If that parent is already
				// loaded, only the cursor moves to the point's Pos and the method returns without
				// rebuilding curves or resetting zoom.
				if ( _selection.Datatype == EnumsConsts.eDatatypes.RoutePoint || _selection.Datatype == EnumsConsts.eDatatypes.TrackPoint )
				{
					_pointsMode = true;
					selection = _selection.Parent;
					var uid = (UID)selection.UidFirstItem;
					if ( _linkListPointCursor && _diagram != null && uid.IsEqual( _pointsParentUid ) && !NoCurves )
					{
						_cursor = _diagram.GetCurvePointInfoIndex( _curves[0], ( _selection.MarkFirstItem as IMarkPoint ).Pos );
						_cursor.UiX /= _zoom;
					}
					if ( uid.IsEqual( _pointsParentUid ) )
						return;
					_pointsParentUid = uid;
				}
				else
				{
					// Any other selection starts with zoom 1 and no pan.
					ResetZoom();
					_pointsMode = false;
					selection = _selection;
				}

				// Remember current visibility before the list is replaced, so toggled curves stay
				// hidden after reload.
				if ( _curves != null )
				{
					_prevVisible = new Dictionary<string, bool>();
					foreach ( var curve in _curves )
						_prevVisible[curve.Mark.Name] = curve.Visible;
				}

				_curves = new List<Curve>();
				foreach ( var item in selection )
					( item.Mark as IMarkStyle ).SetDefaultStyle( false );

				var markWithPointsEx = selection.MarkExFirstItem as IMarkWithPointsEx;
				// Data carrying its own XY settings overrides the axis modes and can hide the
				// options menu. Tracks or routes without them are built from the current modes.
				// Any other selection leaves the list empty, so NoCurves stops rendering.
				if ( markWithPointsEx?.MoreData != null && ( (MoreData)markWithPointsEx.MoreData ).XYData != null )
				{
					var diagramSettings = (DiagramSettings)( (MoreData)markWithPointsEx.MoreData ).XYSettings;
					_yMode = diagramSettings.YAxisMode;
					_xMode = diagramSettings.XAxisMode;
					_yStart0 = diagramSettings.YStart0;
					_noOptions = !diagramSettings.Showmenu;
					_curves.AddRange( Curve.CreateCurves( markWithPointsEx ) );
				}
				else if ( selection.IsTracks || selection.IsRoutes )
				{
					_curves = Curve.CreateCurves( selection, _xMode, _yMode, _yStart0 );
				}
				#endregion

				foreach ( var curve in _curves )
				{
					// Stored visibility is applied only when there are several curves; a single
					// curve keeps the visibility it was created with.
					if ( _curves.Count > 1 && _prevVisible != null && _prevVisible.TryGetValue( curve.Mark.Name, out bool visible ) )
						curve.Visible = visible;
				}

				// Positions the cursor on the selected point once the new parent's curves exist;
				// this needs a diagram from an earlier render.
				if ( _pointsMode && _linkListPointCursor && _diagram != null && !NoCurves )
				{
					_cursor = _diagram.GetCurvePointInfoIndex( _curves[0], ( _selection.MarkFirstItem as IMarkPoint ).Pos );
					_cursor.UiX /= _zoom;
				}
			}
			catch ( Exception e ) { Helper.ShowException( e, true, null ); }
		}

		void OnSizeChanged( object a, EventArgs b )
		{
			// The cursor pixel position is invalid for the new size; RenderCursor recomputes it
			// through UpdateCursor.
			_cursor.Ok = false;
			Render();
		}

		/// <summary>
		/// render - compose final image and put it to image area
		/// </summary>
		async void Render()
		{
			if ( NeedLazyLoad )
				return;

			//condition for rendering
			if ( NoCurves )
				return;

			var sw = new Stopwatch();
			sw.Start();

			// Graph area is the panel minus the 60 px left axis and 40 px bottom axis, with height
			// capped at width. The Diagram is laid out at the zoomed width, so the offset selects
			// the visible window.
			_widthY = 60;
			_heightX = 40;
			_heightGraph = _panelGraph.Height - _heightX;
			_widthGraph = _panelGraph.Width - _widthY;
			if ( _heightGraph > _widthGraph )
				_heightGraph = _widthGraph;

			_diagram = new Diagram( _widthY, _widthGraph * _zoom, _heightGraph, _heightX );

			// A new scene is built on every render; nothing from the previous image is reused.
			_scene = new SkiaRenderer() { DontUseTree = true };
			_scene.RemoveEntity( HelperX.Argb2Color( 255, 255, 255, 255 ) );

			bool axisRendered = false;

			#region get curves data
			foreach ( var curve in _curves )
			{
				var segments = _diagram.GetCurveSegments( curve );
				var isAltitude = curve.ModeY == YAxisMode.Altitude;
				if ( curve.Visible )
				{
					_graph.ApplyStyleAndRender( curve.Mark, segments, _scene, _heightGraph, _offsetX, _widthY, isAltitude );
				}
				// Cursor, axis background, labels and grid are drawn once, scaled from the first
				// curve in the list even if that curve is hidden.
				if ( axisRendered )
					continue;
				axisRendered = true;

				RenderCursor();
				RenderAxisBackground();

				#region axis rendering
				//horizontal
				var labelCount = 0;
				var labelsX = _diagram.GetLabelsX( curve, 1, true );
				foreach ( var item in labelsX )
				{
					int y = 15 + _heightGraph;
					float x = (float)item.UIPos + _widthY + _offsetX;
					if ( item.IsDescription )
					{
						y += 17;
						x = _widthY;
					}
					if ( x >= _widthY )
					{
						labelCount++;
						_scene.AddEntity( labelfontcenter.Draworder, x, y, labelCount <= 2 ? labelfontleft : labelfontcenter, item.Label );
					}
				}

				//vertical
				var labelsY = _diagram.GetLabelsY( curve, 1, true );
				foreach ( var item in labelsY )
				{
					// Converts from bottom-up diagram position to top-down screen y, shifted 3 px.
					// A description goes 15 px higher at the far left. The last value label is
					// pushed 10 px down, and labels whose y does not exceed the font size, being
					// too near the top, are skipped.
					var u = _heightGraph - (float)item.UIPos + 3;
					if ( item.IsDescription )
					{
						u -= 15;
						_scene.AddEntity( labelfontcenter.Draworder, 2, u, labelfontleft, item.Label );
					}
					else
					{
						if ( item == labelsY.Last() )
						{
							u += 10;
						}
						if ( u > labelfontcenter.Size )
						{
							_scene.AddEntity( labelfontcenter.Draworder, _widthY - 5, u, labelfontright, item.Label );
						}
					}
				}

				//grid
				{
					// Each grid line uses two consecutive slots in points and points2, and indexes
					// holds the first slot of each line. Vertical lines span the graph height at
					// an X label; horizontal lines span the graph width at a Y label. Description
					// labels get no line.
					int lenght = labelsX.Count + labelsY.Count;
					float[] points = new float[lenght * 2];
					float[] points2 = new float[lenght * 2];
					var indexes = new int[lenght];
					var i = 0;
					var n = 0;
					foreach ( var item in labelsX )
					{
						if ( item.IsDescription )
							continue;
						var x = (float)item.UIPos + _widthY + _offsetX;
						points[i] = x;
						points2[i] = 0;
						points[i + 1] = x;
						points2[i + 1] = _heightGraph;
						indexes[n] = i;
						n++;
						i += 2;
					}
					foreach ( var item in labelsY )
					{
						if ( item.IsDescription )
							continue;
						var y = _heightGraph - (float)item.UIPos;
						points[i] = _widthY;
						points2[i] = y;
						points[i + 1] = _widthY + _widthGraph;
						points2[i + 1] = y;
						indexes[n] = i;
						n++;
						i += 2;
					}
					_scene.AddEntity( gridlinestyle.Draworder, points, points2, gridlinestyle, null, indexes, true );
				}
				#endregion
			}
			#endregion

			// The scene is rasterised at full panel size, then its pixels are copied into a BGRA
			// bitmap for the ImageView.
			IGraphicsRendererImg32 gr = new GraphicsRendererImg32OpenCv( _panelGraph.Width, _panelGraph.Height, 0, true );
			await _scene.RenderImageAsync( gr, default );
			_imgGraph.Image = BitmapConverter.CreateBgraBitmap( ( (PixelImage)gr.Image ).GetPixels() );
		}

		#region renders cursor
		/// <summary>
		/// Recomputes the cursor from the first curve when it was invalidated; if it is still not
		/// valid, no cursor is drawn. The vertical line and the text use the zoomed and panned x;
		/// the horizontal line uses UiY directly, since zoom is horizontal only.
		/// </summary>
		void RenderCursor()
		{
			if ( !_cursor.Ok )
				_diagram.UpdateCursor( _curves[0], ref _cursor );
			if ( !_cursor.Ok )
				return;

			float[] x = new float[] { (float)_cursor.UiX * _zoom, (float)_cursor.UiX * _zoom };
			var y = new float[] { 0, _heightGraph };
			DiagramExtensions.Offset( x, _offsetX + _widthY );
			var py = _heightGraph / 2;
			_scene.AddEntity( cursorstyle.Draworder, x, y, cursorstyle, null, null, true );
			_scene.AddEntity( cursorfont.Draworder, x[0], py, cursorfont, _cursor.ToString() );
			var y2 = (float)_cursor.UiY;
			var y3 = new float[] { _heightGraph - y2, _heightGraph - y2 };
			_scene.AddEntity( cursorstyle.Draworder, new float[] { _widthY, _widthGraph + _widthY }, y3, cursorstyle, null, null, true );
		}
		#endregion

		//background
		void RenderAxisBackground()
		{
			// Two filled strips: the left axis area beside the graph, and a band spanning the full
			// width starting at the graph's bottom edge, since point4 is shifted down by
			// _heightGraph.
			var point = new float[] { 0, _widthY, _widthY, 0, 0 };
			var point2 = new float[] { 0, 0, _heightGraph, _heightGraph, 0 };
			_scene.AddEntity( axisbackground.Draworder, point, point2, axisbackground, null, null, true );
			var point3 = new float[] { 0, _widthGraph + _widthY, _widthGraph + _widthY, 0, 0 };
			var point4 = new float[] { 0, 0, _panelGraph.Height, _panelGraph.Height, 0 };
			DiagramExtensions.Offset( point4, _heightGraph );
			_scene.AddEntity( axisbackground.Draworder, point3, point4, axisbackground, null, null, true );
		}

		/// <summary>
		/// Runs on first display via CreateContentFunc. Mouse handlers go on the image and key
		/// handling on the page; the graph row stretches, and every size change triggers a new
		/// render.
		/// </summary>
		Control CreateContent()
		{
			var layout = new TableLayout { Padding = 0, Spacing = new Size( 3, 3 ) };
			_imgGraph.MouseWheel += OnMouseWheel;
			_imgGraph.MouseDown += OnMouseDown;
			_imgGraph.MouseMove += OnMouseMove;
			_imgGraph.MouseUp += OnMouseUp;
			_imgGraph.MouseDoubleClick += OnMouseDoubleClick;
			KeyDown += OnKeyDown;
			_panelGraph = new Panel { BackgroundColor = Colors.Wheat, Content = _imgGraph };
			layout.Rows.Add( StandardLayouts.CreateSingleStack( CreateOptionsButton() ) );
			layout.Rows.Add( new TableRow( new TableCell( _panelGraph, true ) ) );
			layout.SizeChanged += OnSizeChanged;
			return layout;
		}
	}
}
