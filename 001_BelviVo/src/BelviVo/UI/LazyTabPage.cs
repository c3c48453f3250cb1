/*
 * A tab page whose content is built only when needed, by calling a stored factory delegate,
 * optionally inside a padded, borderless scrollable. A license feature is checked against the
 * application's actual edition to enable or disable that content and to mark the title. Callers
 * create a page with For, test NeedLazyLoad, then call LazyLoad, which builds the content and
 * reapplies the license check. Setting AllowedInitially stores the feature, applies it, and
 * registers the page with MenuGuard. The region at the end holds static helpers that each perform
 * one cast and one property access or call.
 */
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using System;
using System.Runtime.CompilerServices;

namespace BelviVo.UI
{
    public class LazyTabPage : TabPage, IFeatureAccess
    {
        /// <summary>
        /// InitializeHost runs before anything else, and _ok starts true, so the page counts as
        /// allowed until a feature is checked.
        /// </summary>
        public LazyTabPage() : base()
        {
            InitializeHost();
            _ok = true;
        }

        /// <summary>
        /// No content is created here; the factory first runs in LazyLoad. A null text gives a null
        /// title, and a non-string value throws InvalidCastException.
        /// </summary>
        public static LazyTabPage For(Func<Control> createContent, object text, bool scrollable = true)
        {
            return new LazyTabPage() { Text = (string)text, CreateContentFunc = createContent, _isScrollable = scrollable };
        }

        /// <summary>
        /// Replaces the page content with a new scrollable that stretches to the page width, sets 6
        /// units of padding on every side and uses the system control colour. LazyLoad then reads
        /// this scrollable back as the panel to fill.
        /// </summary>
        private void LazyInit()
        {
            Scrollable scrollable = new Scrollable() { ExpandContentWidth = true };
            SetBorder(scrollable, BorderType.None);
            base.Padding = ToPadding(6);
            SetPanelContent(this, scrollable);
            SetBackgroundColor(this, GetControlColor());
        }

        /// <summary>
        /// Empty by default, so derived pages override it.
        /// </summary>
        internal virtual void LazyUnLoad()
        {
        }

        internal virtual void TabSelected()
        {
        }

        /// <summary>The page's own type, by which callers ask for a page.</summary>
        internal Type DataControlType => GetType();

        /// <summary>The shown selection changed: the page reloads when it is next refreshed.</summary>
        internal void SelectionUpdate()
        {
            NeedRefresh = true;
        }

        /// <summary>
        /// Returns false by default, so derived pages override it.
        /// </summary>
        internal virtual bool CheckSelectionAfterMouseDown()
        {
            return false;
        }

        /// <summary>
        /// Each call runs the factory again and replaces any earlier content. The non-scrollable
        /// path sets the control directly, without the padding or background from LazyInit.
        /// </summary>
        internal virtual void LazyLoad()
        {
            if (_isScrollable)
            {
                LazyInit();
                // The factory's control becomes the scrollable's content, not the page's content.
                ReplacePanelContent(GetPanelContent(this) as Scrollable, CreateContentFunc());
            }
            else
            {
                SetPanelContent(this, CreateContentFunc());
            }
            // The check comes after the content exists, so SetAllowed can disable the new control.
            SetAllowed((IProductEdition)GetActualVersion());
        }

        private bool isScrollable;
        protected bool _isScrollable { [MethodImpl(MethodImplOptions.NoInlining)] get { return isScrollable; } [MethodImpl(MethodImplOptions.NoInlining)] set { isScrollable = value; } }

        private int index;
        internal int _index { [MethodImpl(MethodImplOptions.NoInlining)] get { return index; } [MethodImpl(MethodImplOptions.NoInlining)] set { index = value; } }

        private Func<Control> createContentFunc;
        internal Func<Control> CreateContentFunc { [MethodImpl(MethodImplOptions.NoInlining)] get { return createContentFunc; } [MethodImpl(MethodImplOptions.NoInlining)] set { createContentFunc = value; } }

        private bool needRefresh;
        internal bool NeedRefresh { [MethodImpl(MethodImplOptions.NoInlining)] get { return needRefresh; } [MethodImpl(MethodImplOptions.NoInlining)] set { needRefresh = value; } }

        /// <summary>
        /// True only when a factory is set and the content is null or a Spinner. After a scrollable
        /// load, the content is a Scrollable, so this is false.
        /// </summary>
        internal bool NeedLazyLoad
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (CreateContentFunc != null)
                {
                    if (base.Content == null) { return true; }
                    return base.Content is Spinner;
                }
                return false;
            }
        }

        /// <summary>
        /// Holds the result of the last license check.
        /// </summary>
        private bool _ok;

        private LicenseFeature allowed;
        /// <summary>
        /// While this holds the default value, SetAllowed does nothing.
        /// </summary>
        public LicenseFeature Allowed { [MethodImpl(MethodImplOptions.NoInlining)] get { return allowed; } [MethodImpl(MethodImplOptions.NoInlining)] set { allowed = value; } }

        /// <summary>
        /// Setting this stores the feature, applies it to the current edition, and then registers
        /// the page.
        /// </summary>
        public LicenseFeature AllowedInitially
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Allowed = value;
                SetAllowed((IProductEdition)GetActualVersion());
                RegisterWithHost(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAllowed(IProductEdition edition)
        {
            if (Allowed == default(LicenseFeature)) { return; }
            _ok = CheckAllowed(edition, Allowed);
            // Before LazyLoad there may be no content, so only the title changes here. LazyLoad
            // runs this check again once content exists.
            if (GetPanelContent(this) != null)
            {
                SetControlEnabled(GetPanelContent(this), _ok);
            }
            string text = base.Text;
            // Resource 11416 is passed with a flag that is true when the feature is not allowed. A
            // null title stays null.
            base.Text = text == null ? null : LanraVia.Extensions.TogglePrefix(text, (string)LookupResource(11416), !_ok);
        }

        #region method

        /// <summary>
        /// Each helper takes object arguments and casts them, so an argument of the wrong type
        /// throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void InitializeHost() { Bootstrap.HvQyAz(); }

        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetBorder(object scrollable, BorderType border) { ((Scrollable)scrollable).Border = border; }

        [MethodImpl(MethodImplOptions.NoInlining)] internal static Padding ToPadding(int padding) { return new Padding(padding); }

        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetPanelContent(object panel, object content) { ((Panel)panel).Content = (Control)content; }

        [MethodImpl(MethodImplOptions.NoInlining)] internal static Color GetControlColor() { return SystemColors.Control; }

        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetBackgroundColor(object control, Color color) { ((Control)control).BackgroundColor = color; }

        [MethodImpl(MethodImplOptions.NoInlining)] internal static object GetPanelContent(object panel) { return ((Panel)panel).Content; }

        /// <summary>
        /// This performs the same assignment as SetPanelContent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void ReplacePanelContent(object panel, object content) { ((Panel)panel).Content = (Control)content; }

        [MethodImpl(MethodImplOptions.NoInlining)] internal static object GetActualVersion() { return QvxApp.ActualVersion; }

        [MethodImpl(MethodImplOptions.NoInlining)] internal static void RegisterWithHost(object page) { MenuGuard.Register(page); }

        [MethodImpl(MethodImplOptions.NoInlining)] internal static bool CheckAllowed(object edition, LicenseFeature feature) { return ((IProductEdition)edition).HasFeature(feature); }

        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetControlEnabled(object control, bool enabled) { ((Control)control).Enabled = enabled; }

        [MethodImpl(MethodImplOptions.NoInlining)] internal static object LookupResource(int id) { return StringResources.aJl2(id); }

        #endregion
    }
}
