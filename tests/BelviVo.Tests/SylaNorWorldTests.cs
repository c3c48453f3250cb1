using System;
using System.Reflection;
using Imaging;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia;
using LanraVia.Maps.Projection;
using LanraVia.Qmv;
using SylaNor.Maps.Dashboard;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World.Shape;
using Xunit;

namespace BelviVo.Tests
{
    /// <summary>
    /// The 3-D world's jobs that need no window: the globe's coordinate maths and camera, the
    /// dashboard's values and the drawing of a scene into an image.
    /// </summary>
    public class SylaNorWorldTests
    {
        /// <summary>A map layer that answers every question with its default (tile levels 0).</summary>
        public class NoLayer : DispatchProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args)
                => targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void) ? Activator.CreateInstance(targetMethod.ReturnType) : null;
        }

        /// <summary>A map layer at a draw order that holds every mark.</summary>
        public class StackedLayer : NoLayer
        {
            public int Order;
            public IMarkEx Mark = new WaypointEx(new Waypoint());

            protected override object Invoke(MethodInfo targetMethod, object[] args)
                => targetMethod.Name == "get_DrawOrder" ? Order
                 : targetMethod.Name == "get_MarkEx" ? Mark
                 : targetMethod.Name == "Contains" ? true
                 : base.Invoke(targetMethod, args);
        }

        [Fact]
        public void AWaypointIsFoundInTheTopLayerAfterSorting()
        {
            var layers = new SylaNor.Maps.World.Layers();
            var lower = DispatchProxy.Create<IMapLayer, StackedLayer>();
            var upper = DispatchProxy.Create<IMapLayer, StackedLayer>();
            ((StackedLayer)(object)lower).Order = 1;
            ((StackedLayer)(object)upper).Order = 2;
            layers.AddLayer(lower);
            layers.AddLayer(upper);
            var waypoint = new WaypointEx(new Waypoint());
            Assert.Same(lower, layers.GetLayerForMark(waypoint));

            // sorting puts the higher draw order first, and the lookup follows the new order
            layers.SortByDrawOrder();
            Assert.Same(upper, layers.GetLayerForMark(waypoint));
        }

        [Fact]
        public void TheCrosshairFollowsTheMouseBeforeItsFirstFrame()
        {
            var crosshair = new SylaNor.World.Crosshair(DispatchProxy.Create<SylaNor.Maps.IMapControlQvx1, NoLayer>(), true);
            crosshair.OnSourceChanged(new System.Collections.Generic.List<int> { 400, 300, 800, 600 }, WhatsChanging.Position);
            Assert.False(crosshair.Hidden);
        }

        [Fact]
        public void TheGlobePlacesPointsAndFitsTheCameraToAnArea()
        {
            var globe = new Globe3D(DispatchProxy.Create<IMapLayer, NoLayer>());

            // a position goes into the world and comes back
            var back = globe.ToGeoCoordinate(globe.ToWorldPosition(new Coordinate(48.1, -11.6, 520)));
            Assert.Equal(48.1, back.Latitude, 3);
            Assert.Equal(-11.6, back.Longitude, 3);
            Assert.Equal(520, back.Altitude, 0);

            // showing an area puts the camera above its center, so high that the area's larger
            // side (3 degrees) just fills the view
            var camera = globe.MoveCamera(CameraProperty.ShowArea, new CameraPosition(), new LocationArea(49, 10, 47, 13));
            Assert.True(camera.Ok);
            var below = globe.ToGeoCoordinate(camera.Position);
            Assert.Equal(48, below.Latitude, 3);
            Assert.Equal(11.5, below.Longitude, 3);
            var seen = (LocationArea)globe.GetCameraValue(CameraProperty.ShowArea, camera);
            Assert.Equal(3, seen.Height, 2);
        }

        [Fact]
        public void MapLayersStartWithoutACalibration()
        {
            var control = DispatchProxy.Create<SylaNor.Maps.IMapControlQvx1, NoLayer>();
            // the map control's layer of waypoints draws them through its marks renderer
            var marks = new SylaNor.Maps.Source.WaypointsLayerWorld("marks");
            marks.Init(null, control, null);
            Assert.IsType<SylaNor.Maps.World.MapmarksRendererWorld>(Assert.Single(marks.RenderObjectsWorld));
            // and takes the cursor mark as the map control gives it
            var cursor = SylaNor.Maps.StandardMaps.CursorMarkInMap;
            marks.MapmarksRenderer.AddMark(cursor, true, true);
            Assert.True(marks.Contains(cursor));
            // a drawing layer stays uncalibrated, in lat/lon, as the main layer it is compared with
            var drawing = new SylaNor.Maps.Source.DrawingLayerSkia();
            drawing.Init(new DrawingEx(new Drawing()), control, null);
            Assert.True(drawing.ProjectionMap.IsSame(new SimpleLatLon()));
        }

        [Fact]
        public void TheTripPanelShowsTheLengthOfTheTrack()
        {
            var panel = new GpsTripPanel();
            var text = typeof(DashTextPanel).GetField("_text1", BindingFlags.NonPublic | BindingFlags.Instance);
            var track = new TrackEx(new Track { LengthMeters = 12345, Datetime = DateTime.UtcNow.AddHours(-2) }, null);

            panel.ExecutePopupFunc(track).Wait();

            var shown = (string)text.GetValue(panel);
            Assert.StartsWith(Units.ToStringDist(12345, false, false, false, false), shown);
            Assert.Contains(Units.ToStringDuration(2 * 3600, true), shown);

            // a mark that is no track leaves the text as it is
            panel.ExecutePopupFunc(new WaypointEx(new Waypoint())).Wait();
            Assert.Equal(shown, (string)text.GetValue(panel));
        }

        [Fact]
        public void TheBusyPanelStopsWaitingWhenTheTaskIsDone()
        {
            var panel = new BusyPanel();
            var text = typeof(DashTextPanel).GetField("_text1", BindingFlags.NonPublic | BindingFlags.Instance);
            var control = DispatchProxy.Create<SylaNor.Maps.IMapControlQvx1, NoLayer>();

            panel.ExecutePopupFunc(control, "waiting", eReportStatus.Task_Waiting).Wait();
            System.Threading.Thread.Sleep(700);
            panel.ExecutePopupFunc(control, "done", eReportStatus.Task_Done).Wait();
            System.Threading.Thread.Sleep(1200);

            // the done text stays, no busy animation writes over it
            Assert.Equal("done", (string)text.GetValue(panel));
        }

        [Fact]
        public void TheGlProbeLogsWhatItFoundEvenWithoutAWindow()
        {
            var log = new LanraVia.Diagnose.ConsoleDiagnose();
            SylaNor.Maps.OTK.GLDiagnose.RunDiagnose(log);
            Func<LanraVia.Diagnose.EventType, string> logged = type => log.GetAllMessages(type, null);

            Assert.True(System.Threading.SpinWait.SpinUntil(() => logged(LanraVia.Diagnose.EventType.Information) != "", 10000));
            // where no window could be made (no display here), that failure is the probe's error
            if (!logged(LanraVia.Diagnose.EventType.Information).Contains("Vendor:"))
                Assert.True(System.Threading.SpinWait.SpinUntil(() => logged(LanraVia.Diagnose.EventType.Error) != "", 1000));
        }

        [Fact]
        public void ASceneIsDrawnIntoAnImage()
        {
            // a tile 100 units wide drawn into 64 pixels, with a line across its middle
            var scene = new SkiaRenderer(0, 0, 100, 100, 64, 64);
            scene.AddEntity(1, new float[] { 0, 100 }, new float[] { 50, 50 }, new SingleStyle { Flagstyle = 0, Color = HelperX.Rgb2Color(255, 0, 0), Size = 4 }, null, (int[])null);
            var target = new GraphicsRendererImg32OpenCv(64, 64);

            scene.RenderImageAsync(target, System.Threading.CancellationToken.None).Wait();

            var pixels = target.Image.GetPixels();
            var background = pixels[5, 5];
            Assert.Equal(255, background.Alpha);
            var line = pixels[32, 30];
            Assert.NotEqual(background, line);
            Assert.Equal(0, line.Green);
            Assert.Equal(background, pixels[60, 60]);
            Assert.False(target.NeedBackground);
        }
    }
}
