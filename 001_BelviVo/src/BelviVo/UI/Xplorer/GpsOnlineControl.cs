/*
 * A lazily built tab page that shows live details from a GPS data provider in a single text box.
 * When the page loads, Refresh takes the device of the first marked item in the details selection,
 * binds to its external data provider and subscribes to its location, status and raw-data events.
 * Each event stores what it carries and rebuilds the whole caption. Unloading the page detaches
 * those handlers, and SaveChanges does nothing beyond the lazy-load check.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Gps;
using System.Collections.Generic;

namespace BelviVo.UI.Xplorer
{
    public class GpsOnlineControl : LazyTabPage, IDetails
    {
        private LabelTextbox _txtInfo;
        private DetailsControl _details;
        private CheckBox _setAsDefault;
        private IGpsDataProvider _gps;
        /// <summary>
        /// The last location and NMEA text are kept so that any single event can rebuild the full
        /// caption, not just the part it changed.
        /// </summary>
        private string _loc;
        private string _raw;

        public GpsOnlineControl(DetailsControl details)
        {
            _details = details;
            _isScrollable = false;
            Text = "ðŸ“¡NMEA data";
            CreateContentFunc = CreateContentControl;
        }

        private void SubscribeForGpsEvents()
        {
            if (_gps != null)
            {
                // Handlers are attached only when a provider exists, and ChangeDataProviderBinding
                // detaches before each reattach, so repeated refreshes don't stack handlers.
                _gps.OnGpsLocationChanged += new GpsLocationChangedDelegate(RefreshLocation);
                _gps.OnGpsStatusChanged += new GpsStatusChangedDelegate(RefreshDataProviderStatus);
                _gps.OnRawData += new GpsRawDataDelegate(RefreshRawData);
            }
        } //SubscribeForGpsEvents()
        private void UnsubscribeToGpsEvents()
        {
            if (_gps != null)
            {
                // Removing a newly built delegate over the same method and target removes the
                // earlier subscription, because delegates compare by method and target.
                _gps.OnGpsLocationChanged -= new GpsLocationChangedDelegate(RefreshLocation);
                _gps.OnGpsStatusChanged -= new GpsStatusChangedDelegate(RefreshDataProviderStatus);
                _gps.OnRawData -= new GpsRawDataDelegate(RefreshRawData);
            }
        } //UnsubscribeToGpsEvents()

        //Events

        private void RefreshDataProviderStatus(string text)
        {
            UpdateCaption();
        }

        private void RefreshLocation(Coordinate coord)
        {
            _loc = coord.ToStringCoo();
            UpdateCaption();
        }

        private void RefreshRawData(string text)
        {
            _raw = text;
            UpdateCaption();
        } //RefreshRawData()

        private void UpdateCaption()
        {
            // Until the first location event _loc is null, so the location line shows only its
            // globe prefix.
            string info = string.Empty;
            if (_gps != null)
            {
                HelperX.AddToString(ref info, "Provider: ", _gps.Name);
                HelperX.AddToString(ref info, "Info: ", _gps.Info);
            }
            HelperX.AddToString(ref info, "State: ", _gps?.StatusText);
            HelperX.AddToString(ref info, "Location: ", "ðŸŒ " + _loc);
            HelperX.AddToString(ref info, "NMEA: ", _raw);
            // need to be called from GUI thread
            Application.Instance.Invoke(() => _txtInfo.Text = info);
        }

        private void ChangeDataProviderBinding()
        {
            UnsubscribeToGpsEvents();
            // The as-cast to IGpsDataProvider yields null for any other provider type, in which
            // case subscribing is skipped.
            _gps = ((_details._selection.MarkExFirstItem.Mark as GpsDevice).ExternalDataProvider as IGpsDataProvider);
            SubscribeForGpsEvents();
        } //ChangeDataProviderBinding()

        internal override void LazyLoad()
        {
            base.LazyLoad();
            Refresh();
        }

        internal override void LazyUnLoad()
        {
            base.LazyUnLoad();
            // Stops provider events from updating a page whose content was unloaded.
            UnsubscribeToGpsEvents();
        }

        public void Refresh() // #IDetails
        {
            // Before LazyLoad creates the content, _txtInfo does not exist yet; LazyLoad calls
            // Refresh again once it does.
            if (NeedLazyLoad)
                return;

            ChangeDataProviderBinding();
            // Shows a short provider line at once; the next event replaces it with the full
            // caption.
            _txtInfo.Text = _gps.Name + " " + _gps.Info;
        }

        public void SaveChanges(ref WhatsChanging wh) // #IDetails
        {
            if (NeedLazyLoad)
                return;
        }

        List<Command> IDetails.ToolbarCommands => new List<Command>(); // #IDetails


        private Control CreateContentControl()
        {
            _txtInfo = new LabelTextbox("ðŸ“¡NMEA data", "", 40, 0, true, false, "");

            TableLayout layout = new TableLayout()
            {
                Padding = 6
            };
            layout.Spacing = new Size(3, 3);
            layout.Rows.Add(_txtInfo);

            return layout;
        }
    }
}
