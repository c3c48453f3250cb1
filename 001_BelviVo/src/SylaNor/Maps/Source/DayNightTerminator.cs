/*
 * Draws a day/night overlay on a vector map: the terminator line, plus markers where the sun and
 * moon stand at zenith. Each tile render first runs the base render. It then recomputes the
 * astronomical positions only when the UTC minute or the main layer's mark name has changed,
 * caching the pixel arrays in fields. Finally it adds three entities to the scene from those
 * cached arrays. Init starts an hourly timer that restarts tile preparation, and the level range
 * and bounds come from the main layer.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Qmv;
using BelviVo;
using System;
using System.Threading;
using System.Threading.Tasks;
using SylaNor.Maps.Scene;
using Imaging;

namespace SylaNor.Maps.Source
{
    public class DayNightTerminator : VectorMapSource
    {
        /// <summary>
        /// Mark name of the main layer at the last recomputation; a different name forces
        /// recomputation even within the same minute.
        /// </summary>
        private string _lastMainLayerName;

        /// <summary>
        /// Kept in a field so the timer stays referenced; an unreferenced System.Threading.Timer
        /// can be garbage-collected and stop firing.
        /// </summary>
        private Timer _autorefreshTimer;

        /// <summary>
        /// Pixel coordinates of the terminator polyline, one entry per point returned by
        /// CalcTerminator; the X and Y arrays are always allocated with the same length.
        /// </summary>
        private float[] _lineX;

        private float[] _lineY;

        /// <summary>
        /// Single-element arrays, so the sun and moon go to AddEntity in the same array form as the
        /// line.
        /// </summary>
        private float[] _sunX;

        private float[] _sunY;

        private float[] _moonX;

        private float[] _moonY;

        /// <summary>
        /// UTC time truncated to the minute at the last recomputation; it starts as the default
        /// DateTime, so the first render always recomputes.
        /// </summary>
        private DateTime _lastTime;

        private Coordinate _sunZenith;

        private Coordinate _moonZenith;

        private SingleStyle blacklinestyle;

        private SingleStyle labelstyle;

        private SingleStyle sunstyle;

        private SingleStyle moonstyle;

        public override int MinLevel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _mainLayer.MinLevel; }
        }

        public override int MaxLevel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _mainLayer.MaxLevel; }
        }

        public override int DrawOrder
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 1000; }
        }

        public override LocationArea Boundingbox
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _mainLayer.Boundingbox;
            }
        }

        public DayNightTerminator()
        {
            this.blacklinestyle = new SingleStyle();
            this.blacklinestyle.Color = HelperX.Rgb2Color(0, 0, 0);
            this.blacklinestyle.Size = 1f;
            this.blacklinestyle.Flagstyle = 0;

            this.labelstyle = new SingleStyle();
            this.labelstyle.Color = HelperX.Rgb2Color(0, 0, 0);
            this.labelstyle.Color2 = new int?(HelperX.Rgb2Color(255, 255, 0));
            this.labelstyle.Size = 20f;
            this.labelstyle.Size2 = new float?(5f);
            this.labelstyle.Flagstyle = 5;

            this.sunstyle = new SingleStyle();
            this.sunstyle.Flagstyle = 3;
            // Only the sun's image is fixed here; the moon's image is chosen during rendering from
            // its zenith altitude.
            string sunImage = StringResources.GetString(151546);
            this.sunstyle.ImageSrc = sunImage;
            this.sunstyle.Size = 34f;
            this.sunstyle.Image = QvxApp.StyleFactory.GetBitmapBytesResource(sunImage);

            this.moonstyle = new SingleStyle();
            this.moonstyle.Flagstyle = 3;
            this.moonstyle.Size = 28f;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Init(IMarkEx mark, IMapControlQvx1 proxy, ReportProgressDelegate progressreport)
        {
            base.Init(mark, proxy, progressreport);
            // 3,600,000 ms is one hour, used as both the first delay and the repeat interval.
            int period = 3600000;
            this._autorefreshTimer = new Timer(OnAutorefresh, null, period, period);
        }

        private void OnAutorefresh(object state)
        {
            // Runs on a thread-pool thread; restarting the preparer leads to a new render pass,
            // which sees the newer minute and recomputes.
            this.TilePreparer.Start();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnDataChanged(IMarkEx mark, WhatsChanging whatschanging)
        {
            base.OnDataChanged(mark, whatschanging);
        }

        protected override async Task RenderTilesAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
        {
            await base.RenderTilesAsync(cancellationtoken, graphics);

            DateTime now = DateTime.UtcNow;
            // Seconds and smaller units are dropped, so 14:37:52 becomes 14:37:00 and positions
            // are recalculated at most once per minute for a given layer name.
            DateTime dateTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
            if (dateTime != this._lastTime || this._lastMainLayerName != this._mainLayer.MarkEx.Mark.Name)
            {
                this._lastTime = dateTime;
                this._lastMainLayerName = this._mainLayer.MarkEx.Mark.Name;
                var points = LanraVia.Geo.Astro.DayNightTerminator.CalcTerminator(DateTime.UtcNow, out this._sunZenith, out this._moonZenith);

                this._sunX = new float[1];
                this._sunY = new float[1];
                this.ToPixel(this._sunZenith, out this._sunX[0], out this._sunY[0]);

                this._moonX = new float[1];
                this._moonY = new float[1];
                this.ToPixel(this._moonZenith, out this._moonX[0], out this._moonY[0]);

                int count = points.Count;
                this._lineX = new float[count];
                this._lineY = new float[count];
                for (int i = 0; i < count; i++)
                {
                    // The point's Y is passed as the first Coordinate argument and its X as the
                    // second.
                    this.ToPixel(new Coordinate(points[i].Y, points[i].X), out this._lineX[i], out this._lineY[i]);
                }

                // Image name is a resource prefix plus the altitude cast to int, which truncates
                // toward zero: 12.7 gives "12", -3.9 gives "-3".
                string arg = StringResources.GetString(228688) + ((int)this._moonZenith.Altitude).ToString();
                // Reloads the bitmap only when the name changes, so several minutes at the same
                // whole-number altitude reuse the loaded image.
                if (arg != this.moonstyle.ImageSrc)
                {
                    this.moonstyle.ImageSrc = arg;
                    this.moonstyle.Image = QvxApp.StyleFactory.GetBitmapBytesResource(arg);
                }
            }

            // Added on every render, including renders that skip recomputation, using the cached
            // arrays.
            this._scene.AddEntity(0, this._sunX, this._sunY, this.sunstyle, null, null, false);
            this._scene.AddEntity(0, this._moonX, this._moonY, this.moonstyle, null, null, false);
            this._scene.AddEntity(0, this._lineX, this._lineY, this.blacklinestyle, null, null, false);
        }
    }
}
