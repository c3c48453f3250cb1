/*
 * Switches the details panel to a new selection: it saves pending edits, rebuilds the tab pages
 * when the data type changes, refreshes the views and restores a tab. The page set comes from the
 * selection's detail flags or, without them, from its data type, and each page is given the
 * license feature it needs. _lastTabIndex remembers per data type which tab was open, so returning
 * to that type reopens it. The tab-change handler is detached while pages are rebuilt and chosen
 * in code, then reattached at the end.
 */
#region
using System;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using Imaging;
#endregion

namespace BelviVo.UI.Xplorer
{
    public partial class DetailsControl : Panel
    {
        async Task SelectTabAsync(Selection selection, Type selectedtab)
        {
            // Reselecting the current item does nothing, so pending edits are neither saved nor
            // reloaded.
            if (selection != null && selection.IsSame(_selection))
                return;
            // Edits to the outgoing selection are saved before _selection can be replaced; a null
            // selection still gets this save, then stops.
            await SaveSelectionChangesP();

            if (selection == null)
                return;

            // Detached before pages change so that clearing, adding and selecting tabs in code do
            // not run OnTabSelectionChanged; the early returns above leave it attached.
            _lazyTabControl.SelectedIndexChanged -= OnTabSelectionChanged;
            selection = selection.ToOriginalIfProject();

            var previousDatatype = _selection?.Datatype;
            var datatype = selection.Datatype;

            // Pages are rebuilt only on a data type change, or for None when more than one page is
            // left over; same-type selections reuse the existing pages.
            if (previousDatatype != datatype || (datatype == eDatatypes.None && _lazyTabControl.Pages?.Count > 1))
            {
                LazyLoadAllTabs();
                _lazyTabControl.Pages.Clear();
                _selection = selection;

                // When detail flags are set (and it is not a routes selection), only the flagged
                // pages are shown and the data type is ignored.
                if (selection.HasAnyDetailsFlag() && !selection.IsRoutes)
                {
                    if (selection.HasFlag(16))
                        _lazyTabControl.Pages.Add(new InfoControl(this));
                    if (selection.HasFlag(32))
                        _lazyTabControl.Pages.Add(new XYControl(this));
                    if (selection.HasFlag(64))
                        _lazyTabControl.Pages.Add(new MapLegend(this));
                }
                else
                {
                    // GPS devices get no Info page; they get the online page only when links are
                    // not possible.
                    if (datatype != eDatatypes.GpsDevice)
                        _lazyTabControl.Pages.Add(new InfoControl(this));

                    if (selection.CanHaveLinks)
                        _lazyTabControl.Pages.Add(new LinksControl(this));
                    else if (datatype == eDatatypes.GpsDevice)
                        _lazyTabControl.Pages.Add(new GpsOnlineControl(this));

                    if (datatype == eDatatypes.Waypoint || datatype == eDatatypes.Area || datatype == eDatatypes.Poi ||
                        datatype == eDatatypes.Route || datatype == eDatatypes.Track ||
                        datatype == eDatatypes.Photo || datatype == eDatatypes.Tour)
                        _lazyTabControl.Pages.Add(new StyleControl(this));

                    if (datatype == eDatatypes.Track)
                    {
                        _lazyTabControl.Pages.Add(new XYControl(this));
                        _lazyTabControl.Pages.Add(new TrackDetailsControl(this));
                        _lazyTabControl.Pages.Add(new TrackpointsControl(this));
                    }
                    else if (datatype == eDatatypes.Route)
                    {
                        _lazyTabControl.Pages.Add(new XYControl(this));
                        _lazyTabControl.Pages.Add(new RouteControl(this));
                        _lazyTabControl.Pages.Add(new RoadbookControl(this));
                    }
                    else if (datatype == eDatatypes.Map)
                    {
                        _lazyTabControl.Pages.Add(new MapInfoPage(this));
                        _lazyTabControl.Pages.Add(new CalibrationPage(this));
                        _lazyTabControl.Pages.Add(new VectorMapStyleControl(this));
                        _lazyTabControl.Pages.Add(new MapCacheControl(this));
                        _lazyTabControl.Pages.Add(new MapLegend(this));
                    }
                    else if (datatype == eDatatypes.Waypoint)
                    {
                        _lazyTabControl.Pages.Add(new SharedLocationControl(this));
                    }
                    else if (datatype == eDatatypes.Drawing)
                    {
                        _lazyTabControl.Pages.Add(new DrawingDetailsControl(this));
                    }
                    else if (datatype == eDatatypes.Photo)
                    {
                        _lazyTabControl.Pages.Add(new PhotoMetaControl(this));
                        _lazyTabControl.Pages.Add(new PhotoDetailsControl(this));
                        // Seeds the Photo entry only once, with the last page
                        // (PhotoDetailsControl), so a first photo opens on it; e.g. five pages
                        // store index 4.
                        if (!_lastTabIndex.ContainsKey(eDatatypes.Photo))
                            _lastTabIndex.Add(eDatatypes.Photo, _lazyTabControl.Pages.Count - 1);
                    }
                }

                // Every page is cast to IFeatureAccess; only CalibrationPage needs CalibrateMaps,
                // all others need WriteableDbs.
                foreach (var page in _lazyTabControl.Pages)
                {
                    (page as IFeatureAccess).AllowedInitially = page is CalibrationPage
                        ? LicenseFeature.CalibrateMaps
                        : LicenseFeature.WriteableDbs;
                }
            }

            // Also covers the path where pages were reused and _selection was not set above.
            _selection = selection;

            // A new, writable basic mark is not loaded from storage; it gets defaults and is
            // marked dirty so the user can save it.
            if (_selection.IsBasicDatabaseMarkNew && _selection.IsWritable)
            {
                if (_selection.DestViewmodel == null)
                    DefaultTables.AssignDefaultViewmodelAndCat(_selection);
                _saveButton.Button.Status = StatusButton.eStatus.Dirty;
                _saveButton.Enabled = true;
            }
            else
            {
                UpdateFromSelection(false, true);
            }

            UpdateToolbarState();
            RefreshDetailsView();

            // An explicitly requested tab type takes priority over the remembered index.
            if (selectedtab != null)
                _lazyTabControl.SelectPageOfType(selectedtab);
            else if (_lastTabIndex.TryGetValue(_selection.Datatype, out int index))
                _lazyTabControl.SelectTabIndex(index);

            // Records the tab now shown, so the next selection of this data type reopens it.
            if (_lazyTabControl.SelectedIndex > -1)
                _lastTabIndex[_selection.Datatype] = _lazyTabControl.SelectedIndex;

            _lazyTabControl.SelectedIndexChanged += OnTabSelectionChanged;
        }
    }
}
