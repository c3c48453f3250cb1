/*
 * Shows the contents of a GPX, KMZ or similar file (matched by extension) as a map layer, loading
 * remote files into the downloads folder first. Init registers a line renderer and an icon
 * renderer, then starts the import in the background. The import fills three lists of waypoints,
 * tracks and routes, and FillRenderer passes them to the renderers. LoadMarksAsync uses the track
 * list for hit tests, so it finds nothing until the background import has finished.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Imaging;
using LanraVia;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using LanraVia.Db.Style;
using LanraVia.Files;
using LanraVia.Geo;
using BelviVo;
using BelviVo.Import;
using SylaNor.Maps.World;

namespace SylaNor.Maps.Source
{
    /// <summary>
    /// Zeigt einen KML- GPX- und KMZ-Dateien
    /// </summary>
    public class KmlGpxLayer : VectorMapSource
    {
        private WaysRenderer _renderer;
        private MapmarksRendererWorld _iconRenderer;
        /// <summary>
        /// Starts as an empty list so that FillRenderer and LoadMarksAsync can run before the
        /// import or after a failed import pass.
        /// </summary>
        private List<IMarkEx> _wps = new List<IMarkEx>();
        private List<IMarkEx> _tracks = new List<IMarkEx>();
        private List<IMarkEx> _routes = new List<IMarkEx>();


        public override int DrawOrder => 1000;
        public override void Init(IMarkEx m, IMapControlQvx1 mc, LanraVia.ReportProgressDelegate reportMethode)
        {
            MinLevel = 0;
            MaxLevel = 32;
            _renderer = new WaysRenderer(mc);
            // AddUnique keeps a second Init on the same list from registering the renderer twice.
            RenderObjectTools.AddUnique(RenderObjectsWorld, _renderer);

            _iconRenderer = new MapmarksRendererWorld(mc, m.Mark.Name);
            RenderObjectTools.AddUnique(RenderObjectsWorld, _iconRenderer);

            base.Init(m, mc, reportMethode);
            // Fire-and-forget: Init returns before the file is read, and any error is handled
            // inside ImportKmlGpx.
            Task.Run(() => ImportKmlGpx());
        }

        private async Task ImportKmlGpx()
        {
            string p = null;
            string url = null;
            try
            {
                if (!Filetypes.MatchExtension(MarkEx.Mark.Source, ".kmz", ".gpx", StringResources.aJl2(43110), ".xml"))
                    return;

                p = "";
                if (MarkEx.Mark.Source.IsWebUrl())
                {
                    if (MarkEx.Mark.Source == StringResources.aJl2(45262))
                        MarkEx.Mark.Source = StringResources.aJl2(227904);

                    url = (string)MarkEx.Mark.Source;

                    // When the extension matches this resource value, the URL is cleared and the
                    // response is read as text, so that a replacement URL can be taken from one
                    // matching line.
                    if (url.Extension() == StringResources.aJl2(33728))
                    {
                        url = "";
                        var r = await HelperWeb.DownloadAsyncResult(MarkEx.Mark.Source, HelperWeb.eWhat.AsString);
                        if (r.IsOk)
                        {
                            var c = r.ResultAsString;
                            if (c.ContainsCaseInvariant(StringResources.aJl2(228058)))
                            {
                                var lines = c.Split('\n');

                                var line = lines.FirstOrDefault((string l) => l.Contains("urn:oasis:names:tc:SAML:2.0:metadata") || l.Contains("xmlns:wms=\"http://www.opengis.net/wms\"") || l.Contains("xmlns:xs=\"http://www.w3.org/2001/XMLSchema\""));
                                if (!string.IsNullOrEmpty(line))
                                {
                                    // Copying starts three characters after the first slash in the
                                    // line; for a first slash at index 20 it starts at 23 and runs
                                    // up to the next resource marker.
                                    var lastfolder = line.IndexOf("/") + 3;
                                    var end = line.IndexOf(StringResources.aJl2(29572), lastfolder);

                                    if (lastfolder > 1 && end > lastfolder)
                                        url = line.Substring(lastfolder, end - lastfolder);
                                }
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(url))
                    {
                        // Only the last path segment becomes the local name, and names that are
                        // empty or are the "." and ".." segments end the import.
                        var fileName = Path.GetFileName(url.Split('/').Last());
                        if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
                            return;

                        p = Path.Combine(QvxApp.DownloadsDir, fileName);
                        // Ends the import if the combined path resolves outside the downloads
                        // directory.
                        if (!IsInsideFolder(QvxApp.DownloadsDir, p))
                            return;

                        // A file already in the downloads folder is reused and not downloaded
                        // again.
                        if (!File.Exists(p))
                        {
                            bool ok;
                            // The stream is disposed before a failed download is deleted, so the
                            // delete does not target an open file.
                            using (var fs = File.Create(p))
                            {
                                ok = await HelperWeb.DownloadFile(url, fs, null, false);
                            }
                            if (!ok)
                                File.Delete(p);
                        }
                    }
                }

                // Import goes on only when p names an existing file; p stays empty when no
                // download path was set.
                if (!File.Exists(p))
                    return;

                var im = new ImportManager(_reportProgress);

                // One manager is used for three passes, and a list is replaced only when its pass
                // returns true, so a failed pass keeps the empty list.
                if (await im.ImportFileAsync(p, eDatatypes.Waypoints, null, null, true))
                    _wps = im.ImportedMarks;

                if (await im.ImportFileAsync(p, eDatatypes.Tracks, null, null, true))
                    _tracks = im.ImportedMarks;

                if (await im.ImportFileAsync(p, eDatatypes.Routes, null, null, true))
                    _routes = im.ImportedMarks;

                FillRenderer();

                var mark = MarkEx.Mark;
                mark.Info = mark.Info + StringResources.aJl2(15008) + p;
            }
            catch (Exception ex)
            {
                Helper.ShowException(ex, false, null);
            }
            finally
            {
                // Runs on every path, including the early returns, so progress always ends as
                // Ready.
                _reportProgress("", eReportStatus.Ready);
            }
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // A trailing separator is added so a folder such as Downloads2 does not pass as inside
            // Downloads; a path such as Downloads\..\x resolves outside and fails.
            var baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFull += Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(path);
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        private void FillRenderer()
        {
            _renderer.ResetCollections();
            var locArea = new LocationArea();

            foreach (var im in _tracks)
            {
                locArea.Join(im.BoundingBox);
                // Tracks without an inner color are left out of the drawing but stay available for
                // hit tests.
                if (im.Mark.RenderInnerColor())
                {
                    _renderer.AddSegments(im.Track, im.Mark.ToInnerLineStyle(1), 1, 0);
                }
            }

            // The foreach casts each entry, so every route entry must be a RouteEx.
            foreach (RouteEx routex in _routes)
            {
                locArea.Join(routex.BoundingBox);
                if (routex.Mark.RenderInnerColor())
                {
                    _renderer.AddSegments(routex.Track, routex.Mark.ToInnerLineStyle(1), 1, 0);
                }

                // Route points are wrapped with their route so that each icon stays linked to it.
                _iconRenderer.AddMarks(routex.RWPs.Select(r => new RouteWaypointEx(r, routex)).ToArray());
            }

            foreach (var wp in _wps)
            {
                locArea.Join(wp.BoundingBox);
            }

            _iconRenderer.AddMarks(_wps.ToArray());

            _renderer.ClearOutsideViewFlags();
        }

        public override async Task LoadMarksAsync(object parameter, List<IMarkEx> hits)
        {
            if (parameter is LocationArea locArea)
            {
                // Only the first track whose box intersects the area and whose line lies within a
                // fifth of the area width of its center is added; a width of 500 gives a tolerance
                // of 100.
                foreach (var row in _tracks)
                {
                    if (locArea.IsIntersecting(row.BoundingBox))
                    {
                        if (row.Track.HitPoint(locArea.Center, locArea.Width / 5) >= 0)
                        {
                            hits.Add(row); //row.Id nicht prufen weil track zwar hit aber id null ist, dadurch werden alle marks druber gelegt
                            return;
                        }
                    }
                }
            }
            else if (MapSourceExtensions.IsChildOfMark(this, parameter))
            {
                hits.Add(MarkEx);
            }
        }
    }
}
