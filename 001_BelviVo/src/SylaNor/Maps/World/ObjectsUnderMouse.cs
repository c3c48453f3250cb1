#nullable enable
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;

using OpenTK;
using Imaging;
using SylaNor;
using SylaNor.Maps;
using SylaNor.Maps.Source;

namespace SylaNor.Maps.World
{
    /// <summary>
    /// Klasse wird initialisiert mit der Maps-Control. 
    /// Kann für Panels und für Popup genutzt werden.
    /// Solange "..UpdateSearchArea(..)" aufgerufen wird wird die Trigger verzögert. 
    /// Beim Aufruf von ..Check(..) wird automatisch Event OnFoundObjects(List[IMarkEx]) ausgelöst.
    /// </summary>
    public class ObjectsUnderMouse
    {
        /// <summary>
        /// Raised from the timer callback or a task continuation, so handlers may run off the UI
        /// thread.
        /// </summary>
        public delegate void FoundObjectsDelegate(List<LanraVia.Db.IMarkEx> found);
        public event FoundObjectsDelegate OnFoundObjects;

        // ############################
        private System.Threading.Timer _timer;
        private int _delay;

        private IMapControlQvx1 _mapControlQvx1;
        private Coordinate _coo;                                // Aktuelle Koordinaten (Maus) auf der Map
        private int _radiusPixel;

        CancellationTokenSource _checkCancelTokenSource = null;

        internal List<LanraVia.Db.IMarkEx> _found = new List<LanraVia.Db.IMarkEx>();     // Aktuell gefundene (oder noch gültige) Objekte

        /// <summary>
        /// Für Verzögerung den Timer initialisieren.
        /// </summary>
        /// <param name="a"></param>
        public ObjectsUnderMouse(IMapControlQvx1 mapControl)
        {
            _mapControlQvx1 = mapControl;
            _timer = new System.Threading.Timer(TimerProc, null, Timeout.Infinite, Timeout.Infinite);
            _delay = 100; // Wartezeit in [ms]
            _found = new List<IMarkEx>();
        }

        /// <summary>
        /// Überprüfen ob gefunde Obkketen in einem Panel zu finden sind.
        /// </summary>
        public bool IsPanel
        {
            get
            {
                // False when nothing is found or _found is null.
                return _found?.Find(f => f is WaypointPanel) != null;
            }
        }

        /// <summary>
        /// Anstoss zur Objekt-Suche (mit gewisser Verzögerung falls Suche nochmals aufgerufen wird)
        /// </summary>
        /// <param name="coo"></param>
        /// <param name="radius_pixel"></param>
        public void UpdateSearchArea(Coordinate coo, int radius_pixel)
        {
            _coo = coo;
            _radiusPixel = radius_pixel;
            // Restarting the one-shot countdown on every call means only the last call within 100
            // ms starts a search.
            _timer.Change(_delay, Timeout.Infinite);
        }

        /// <summary>
        /// Wenn Verzögerung vorbei ist, Suche asynchron starten
        /// </summary>
        /// <param name="state"></param>
        async void TimerProc(object state)
        {
            // Disarm the timer so it stays idle until the next UpdateSearchArea.
            _timer.Change(Timeout.Infinite, Timeout.Infinite);

            // Search radius in meters is meters per pixel times pixels, e.g. 2.5 m/px * 8 px = 20
            // m.
            LocationArea LocationArea = new LocationArea(_coo, _mapControlQvx1.ResolutionMeterPerPixel * _radiusPixel);
            _found = new List<IMarkEx>();

            try
            {
                foreach (var l in _mapControlQvx1.Layer)
                {
                    if (l.Visible)
                        await l.LoadMarksAsync(LocationArea, _found);
                }
            }
            catch (Exception)
            {
            }

            OnFoundObjects?.Invoke(_found);
        }

        /// <summary>
        /// Alle Map-Layers durchsuchen und alle Objekte in die Liste packen
        /// </summary>
        /// <param name="coo"></param>
        /// <param name="lst"></param>
        public void CollectMarks(Coordinate coo, List<LanraVia.Db.IMarkEx> lst)
        {
            // Only layers whose MarkEx is a MapEx are searched.
            foreach (var l in _mapControlQvx1.Layer.Where(m => m.MarkEx as LanraVia.Db.MapEx != null).ToList())
                Task.Run(() => l.LoadMarksAsync(coo, lst)).GetAwaiter().GetResult();

            // Add the basemap unless it is already listed or is a QmvReaderMultiSkia.
            if (!lst.Contains(_mapControlQvx1.Layer.Basemap.MarkEx) && !(_mapControlQvx1.Layer.Basemap is QmvReaderMultiSkia))
                lst.Add(_mapControlQvx1.Layer.Basemap.MarkEx);
        }
        /// <summary>
        /// mx, my referenziert auf den 'side'
        /// </summary>
        /// <param name="coo">gesuchter Punkt</param>
        /// <param name="radius_pixel">Radius-Punkte</param>
        /// <param name="renderobjectsscreen">gerenderte Objekt die auf "side"-Ebene sichtbar wären</param>
        /// <param name="mx">Maus-Koordinate (regerenziert auf side Envelope als Eintrittspunkt)</param>
        /// <param name="my"></param>
        /// <returns></returns>
        public void Check(Coordinate coo, int radius_pixel, List<IRenderObject>renderobjectsscreen, int mx, int my)
        {
            // Cancelling the previous Check stops its continuation from overwriting _found or
            // raising the event with stale results.
            if (_checkCancelTokenSource != null)
                _checkCancelTokenSource.Cancel();

            _checkCancelTokenSource = new CancellationTokenSource();
            CancellationToken canceltoken = _checkCancelTokenSource.Token;

            Task<List<IMarkEx>> tsk = Task.Run(async () =>
            {
                var hits = new List<object>();

                foreach (var l in renderobjectsscreen)
                    l.HitTest(new OpenTK.Vector3(mx, my, 0), null, ref hits);

                // Hits on rendered objects win and the layer search is skipped; a hit that is not
                // an IMarkEx becomes a null entry.
                if (hits.Count > 0)
                    return hits.Select(h => h as IMarkEx).ToList();

                var radius = _mapControlQvx1.ResolutionMeterPerPixel * radius_pixel;
                LocationArea cooArea = new LocationArea(coo, radius);
                cooArea.Mx = mx;
                cooArea.My = my;

                var found = new List<IMarkEx>();
                // An exception from any layer ends the search, but the objects found so far are
                // still returned.
                try
                {
                    foreach (var l in _mapControlQvx1.Layer)
                    {
                        // Cancellation is only checked between layers, so a layer load already
                        // running finishes.
                        if (canceltoken.IsCancellationRequested)
                            break;

                        var cnt = found.Count;
                        if (l.Visible)
                            await l.LoadMarksAsync(cooArea, found);

                        // A layer is marked as under the mouse only if it added at least one
                        // object; invisible layers are reset to false.
                        MapSourceExtensions.SetMouseOverState(l, found.Count > cnt);
                    }
                }
                catch (Exception)
                {
                }
                return found;
            }, canceltoken);    // Synchrone Funktion in asynchrones Verhalten abfüllen (Asynchroner BAckground-Task). 

            tsk.ContinueWith((task) =>
            {
                // Drops the result if a newer Check has started since.
                if (canceltoken.IsCancellationRequested)
                    return;

                
                if (task.Status == TaskStatus.RanToCompletion && task.Result != null)
                {
                    _found = task.Result;
                    // The basemap is removed only when other objects were found, so a lone basemap
                    // hit is still reported.
                    if (_found.Count > 1)
                        _found.Remove(_mapControlQvx1.Layer.Basemap.MarkEx);    // We never want the basemap to show a popup when the user right-clicks over none available areas.

                    OnFoundObjects?.Invoke(_found);
                }
            });
        }
    }
}
