/*
 * Runs the globe's render loop on a worker thread. Pending request flags in _renderLoopFlag are
 * checked in a fixed order, and each one that is taken triggers its update: input handling, matrix
 * or tile refresh, layer redraws or dashboard changes, followed by an optional Render. When
 * nothing is pending, the worker blocks on _signalLoop until the next request. Cancelling
 * _cancelTokenSource ends the inner loop and releases the render objects, then the world control
 * is cleaned up, any fault is traced, and Stop and the tile preparer shutdown run. The outer loop
 * then starts a new worker session unless the flag is CancelLoop.
 */
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using Imaging;
using BelviVo;
using SylaNor.Maps.Dashboard;

namespace SylaNor.Maps.World
{
    public partial class WorldGlobeOGL : IMapControlQvx1
    {
        /// <summary>
        /// Each outer pass is one worker session, and the outer condition is only tested again
        /// after that session has ended by cancellation or by a fault.
        /// </summary>
        async void MainLoop()
        {
            while (_renderLoopFlag != eRenderLoopFlags.CancelLoop)
            {
                // The token is read again on each pass, so a replaced _cancelTokenSource governs
                // the next session.
                var canceltoken=_cancelTokenSource.Token;
                await Task.Run(()=>
                {
                    // An OpenGL context is current per thread, and Task.Run may pick a different
                    // pool thread for each session, so the context is bound here before any
                    // drawing call in the inner loop.
                    _worldControl.MakeCurrentInThread(this);
                    while (true)
                    {
                        // Mouse and keyboard requests are exclusive within one pass: when a mouse
                        // request is taken, the keyboard check is not made until the next pass.
                        if (TakeRequest(eRenderLoopFlags.MouseEvent))
                        {
                            LeftMouse_MouseDown();
                        }
                        else if (TakeRequest(eRenderLoopFlags.KeyEvent))
                        {
                            MapScreen_Idle_KeyboardLoop(null, System.EventArgs.Empty);
                        }

                        if (TakeRequest(eRenderLoopFlags.CreateGlobe))
                        {
                            UpdateRenderObjects();
                        }

                        if (TakeRequest(eRenderLoopFlags.TileMeshCreated))
                        {
                            UpdateResolution();
                        }

                        // A resize rebuilds the screen matrices before the view matrices, marks
                        // the resolution for recalculation and lifts any suspension set by
                        // RenderSuspendTillNextResize.
                        if (TakeRequest(eRenderLoopFlags.Resize))
                        {
                            UpdateScreenMatrices();
                            UpdateViewMatrices();
                            if (QvxApp.Settings.Maps.TestDebug.AutoCreateTiles)
                                UpdateVisibleTiles();
                            _needResolutionCalc = true;
                            _renderSuspendedTillNextResize = false;
                        }

                        if (TakeRequest(eRenderLoopFlags.UpdateVisibleTiles))
                        {
                            UpdateVisibleTiles();
                        }

                        //------------Special cases---------------------------
                        if (TakeRequest(eRenderLoopFlags.CamChanged))
                        {
                            // At most one branch of this else-if chain runs per pass, and
                            // TakeRequest is not even called for the later flags; for example, a
                            // pending LayerDirty waits while CamChanged is handled.
                            UpdateViewMatrices();
                            if (QvxApp.Settings.Maps.TestDebug.AutoCreateTiles)
                                UpdateVisibleTiles();
                            _needResolutionCalc = true;
                        }
                        else if (TakeRequest(eRenderLoopFlags.ResolutionChanged))
                        {
                            UpdateResolution();
                        }
                        else if (TakeRequest(eRenderLoopFlags.LayerDirty))
                        {
                            _globe.RequestTextureUpdates();
                        }
                        else if (TakeRequest(eRenderLoopFlags.RedrawAllTiles))
                        {
                            RedrawLayerObjects();
                        }
                        else if (TakeRequest(eRenderLoopFlags.QRefresh))
                        {
                            // The visible tiles are requested again because the UpdateVisibleTiles
                            // check has already run in this pass, so the tiles are rebuilt on a
                            // following pass.
                            _globe.Dispose();
                            RedrawLayerObjects();
                            RequestRender(eRenderLoopFlags.UpdateVisibleTiles);
                        }
                        else if (TakeRequest(eRenderLoopFlags.CaliOrShapeChanged))
                        {
                            // Unlike MeshDirty, this clears the layer render objects before
                            // redrawing them.
                            ClearLayerRenderObjects();
                            RedrawLayerObjects();
                        }
                        else if (TakeRequest(eRenderLoopFlags.MeshDirty))
                        {
                            RedrawLayerObjects();
                        }
                        else if (TakeRequest(eRenderLoopFlags.ScaleFactorChanged))
                        {
                            ProcessLayers();
                            _globe.RequestTextureUpdates();
                        }
                        else if (TakeRequest(eRenderLoopFlags.UnitsChanged))
                        {
                            // A units change replays both dashboards, assigns the stored cursor
                            // back through the GeoCursor property, and notifies the first layer
                            // whose MarkEx is an IDirections, if there is one, with
                            // WhatsChanging.All.
                            _mapDashboard.ReplayAllElements();
                            _gpsDashboard.ReplayAllElements();
                            GeoCursor = _geoCursor;
                            var directions = Layer.Find(x => x.MarkEx is LanraVia.Navi.IDirections);
                            if (directions != null)
                                directions.OnDataChanged(directions.MarkEx, WhatsChanging.All);
                        }
                        //Layer redraws
                        else if (TakeRequest(eRenderLoopFlags.QmvRefresh))
                        {
                            // Every layer whose MarkEx is a Qmv tile is marked as having a changed
                            // line colour and as invalidated.
                            foreach (var la in Layer.Where(x => x.MarkEx is LanraVia.Qmv.Tile))
                            {
                                la.OnDataChanged(la.MarkEx, WhatsChanging.LineColor | WhatsChanging.Invalidated);
                            }
                        }
                        else if (TakeRequest(eRenderLoopFlags.DashSettingsChanged))
                        {
                            _mapDashboard.CopySettingsFrom(QvxApp.Settings.Maps.MapDashbord);
                            _gpsDashboard.CopySettingsFrom(QvxApp.Settings.Maps.NaviDashbord);
                            _crossHair.Hidden = !QvxApp.Settings.Maps.MouseCrosshair;
                        }
                        else if (TakeRequest(eRenderLoopFlags.SaveRenderbuffer))
                        {
                            CaptureExportBuffer();
                        }
                        else if (TakeRequest(eRenderLoopFlags.MapWindowCountChanged))
                        {
                            // The map's index is looked up again by UniqueId, because which
                            // dashboard this map uses depends on that index.
                            _mapIndex = QvxApp.MapsManager.FindIndexByUid(UniqueId);

                            if (QvxApp.MyLocationManager.Dashboard != null)
                            {
                                // The old dashboard is disposed and removed from the screen
                                // objects. Only the map at index 0 receives the location manager's
                                // dashboard, and every other map gets MapWindowDashboard.Empty.
                                // The new dashboard is then sized to the viewport, parented and
                                // added.
                                _gpsDashboard.Dispose();
                                _renderObjectsScreen.Remove(_gpsDashboard);
                                _gpsDashboard = _mapIndex == 0 ?
                                    QvxApp.MyLocationManager.Dashboard : MapWindowDashboard.Empty;
                                _gpsDashboard.Size = new OpenTK.Vector3(_vpRect.Width, _vpRect.Height(), 0);
                                _gpsDashboard.Parent = this;
                                _renderObjectsScreen.Add(_gpsDashboard);
                            }
                        }

                        // Suspension is tested before Render, so in a pass that has both requests,
                        // the suspension is set and nothing is drawn.
                        if (TakeRequest(eRenderLoopFlags.RenderSuspendTillNextResize))
                        {
                            _renderSuspendedTillNextResize = true;
                        }
                        else if (TakeRequest(eRenderLoopFlags.Render) && !_renderSuspendedTillNextResize)
                        {
                            // TakeRequest for Render is called before the suspension test, and the
                            // FPS counter times only Render, not the dashboard update that follows
                            // it.
                            _fpsCounter.Start();
                            Render();
                            _fpsCounter.Stop();
                            _mapDashboard.SendElementParameters(DashElement.MapDash, 5, _camViewDirection, _globe.TilesCount, _tileLevel,
                                QvxApp.Settings.Maps.LevelOffset, _fpsCounter.ToString(), CamPosition, _altWorld);
                        }

                        if (_renderLoopFlag == eRenderLoopFlags.None)    //If there are no events, wait for the next request
                        {
                            _signalLoop.WaitOne();  //Loop waits until there is a request
                        }

                        // Cancellation is checked only after the wait, so a blocked worker notices
                        // it once _signalLoop is signalled. The flags are cleared and the render
                        // objects released on this same thread.
                        if (canceltoken.IsCancellationRequested)
                        {
                            _renderLoopFlag = eRenderLoopFlags.None;
                            ReleaseRenderObjects();
                            return;     //terminate current render loop
                        }
                    }
                }).ContinueWith(task =>
                {
                    // This continuation runs whether the worker returned or faulted, and a fault
                    // is traced with a resource string.
                    _worldControl.CleanUp();
                    HelperSystem.TraceIfFaulted(task, StringResources.aJl2(226324));
                });
                // Stop runs only after the worker and its continuation have finished, and the tile
                // preparer shutdown completes before the outer condition is tested again.
                Stop();
                await Task.Run(() =>
                {
                    TilePreparerLoop.Shutdown();
                });

            }
        }
    }
}
