/*
 * Keeps the route being navigated and mirrors it into the app settings: the constructor reloads
 * the saved route id, and the setter deletes the previous stored route before saving the new id
 * and switching which info panels show.
 */
using LanraVia.Db;

namespace LanraVia.Navi
{
    public class ActiveNavi
    {
        private LanraVia.Db.RouteEx _activeroute;

        private AppSettings _settings;
        private LanraVia.Db.ViewModel _viewmodel;

        public ActiveNavi(AppSettings settings, LanraVia.Db.ViewModel viewmodel)
        {
            _settings = settings;
            _viewmodel = viewmodel;

            // An id of zero or below means nothing was saved, and a saved id whose route is
            // missing leaves the field null.
            if (_settings.ActiveRouteID > 0)
            {
                LanraVia.Db.Route r = viewmodel.GetRoute(_settings.ActiveRouteID);
                if (r != null)
                {
                    ActiveRoute = new LanraVia.Db.RouteEx(r, viewmodel);
                }
            }
        }

        /// <summary>
        /// Reads the field rather than the property, so no empty route is created; a NaviNone
        /// navigation counts as not navigating.
        /// </summary>
        public bool        IsNavigating => _activeroute != null && _activeroute.Navi.GetType() != typeof(NaviNone);
        public bool        IsAutoZoom   => IsNavigating && _settings.NaviAutoZoomFactor != 0;
        public bool        IsAutoRecalc => _settings.NaviAutoRecalc;

        public LanraVia.Db.RouteEx ActiveRoute
        { 
            get 
            { 
                if (_activeroute == null)
                {
                    // Created on demand, so the getter never returns null.
                    _activeroute = new LanraVia.Db.RouteEx();
                }

                return _activeroute;
            }
            set
            {
                // Only a previous route with a nonzero mark id is deleted, and the settings are
                // reset so they no longer point at it.
                if (_activeroute != null && _activeroute.Mark.Id != 0)
                {
                    _settings.NaviInfoVisible = false;
                    _settings.ActiveRouteID   = 0;

                    _viewmodel.DeleteRoute(_activeroute.Mark.Id, LanraVia.Db.DeleteMode.Delete);
                }
                if (value != null)
                {
                    _settings.ActiveRouteID    = value.Mark.Id;
                    _settings.CursorInfoVisible= false;
                    _settings.NaviInfoVisible  = true;
                    _settings.SearchInfoVisible= false;
                    _settings.NaviOptions      = (int)value.Profile.Flags;
                }
                _activeroute = value;
            }
        }
    }
}
