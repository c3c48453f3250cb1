/*
 * Holds twelve on/off flags, each kept in a private bool behind a public property whose getter and
 * setter only read and write that field, with no checks or change events; the constructor turns
 * every flag on.
 */
namespace BelviVo.Settings
{
    public class ToolbarSettings
    {
        /// <summary>
        /// Each of these fields backs exactly one property; without the constructor's assignments
        /// every one would start false, the default for bool.
        /// </summary>
        bool _MainPlanning;
        bool _MainEdit;
        bool _MainNavigate;
        bool _MainSettings;
        bool _MainWindows;
        bool _MainSearchPM;
        bool _XplorerDefault;
        bool _MapDefault;
        bool _MapZoom;
        bool _MapEdit;
        bool _MapGoogleEarthToolbar;
        bool _MapMultimapToolbar;

        #region propertyies

        /// <summary>
        /// Setting a property takes effect at once and raises nothing, so code that shows these
        /// flags must read them again after a change.
        /// </summary>
        public bool MainPlanning
        {
            get { return _MainPlanning; }
            set
            {
                _MainPlanning = value;
            }
        }

        public bool MainEdit
        {
            get { return _MainEdit; }
            set
            {
                _MainEdit = value;
            }

        }

        public bool MainNavigate
        {
            get { return _MainNavigate; }
            set
            {
                _MainNavigate = value;
            }
        }

        public bool MainSettings
        {
            get { return _MainSettings; }
            set
            {
                _MainSettings = value;
            }
        }

        public bool MainWindows
        {
            get { return _MainWindows; }
            set
            {
                _MainWindows = value;
            }
        }

        public bool MainSearchPM
        {
            get { return _MainSearchPM; }
            set
            {
                _MainSearchPM = value;
            }
        }

        public bool XplorerDefault
        {
            get { return _XplorerDefault; }
            set
            {
                _XplorerDefault = value;
            }
        }

        public bool MapDefault
        {
            get { return _MapDefault; }
            set
            {
                _MapDefault = value;
            }
        }

        public bool MapZoom
        {
            get { return _MapZoom; }
            set
            {
                _MapZoom = value;
            }
        }

        public bool MapEdit
        {
            get { return _MapEdit; }
            set
            {
                _MapEdit = value;
            }
        }

        public bool MapGoogleEarthToolbar
        {
            get { return _MapGoogleEarthToolbar; }
            set
            {
                _MapGoogleEarthToolbar = value;
            }

        }

        public bool MapMultimapToolbar
        {
            get { return _MapMultimapToolbar; }
            set
            {
                _MapMultimapToolbar = value;
            }
        }

        #endregion
       
        /// <summary>
        /// Every flag starts true, so a fresh instance has all options enabled; any flag meant to
        /// be false must be set through its property after construction.
        /// </summary>
        public ToolbarSettings()
        {
            _MainPlanning = true;
            _MainEdit = true;
            _MainNavigate = true;
            _MainSettings = true;
            _MainWindows = true;
            _MainSearchPM = true;
            _XplorerDefault = true;
            _MapDefault = true;
            _MapZoom = true;
            _MapEdit = true;
            _MapGoogleEarthToolbar = true;
            // A new flag needs its own field, property and assignment here, or it starts false
            // instead of true like the others.
            _MapMultimapToolbar = true;
        }
    }
}
