/*
 * Shows a small splash window with an edition-specific icon, a status line and the assembly
 * version, and closes it either at once or after a delay. ShowSplash must run first: it creates
 * the status label before building the layout, because BuildLayout places that label from the
 * static field. Status and StartCloseTimer return early while there is no label or window. The
 * delayed close fires on a thread-pool timer, so it is passed back to the UI thread through
 * Application.Invoke, and CloseSplash clears the window field so later closes do nothing.
 */
using BelviVo.UI.Controls;
using BelviVo.UI.Icons;
using System;
using System.Threading;

namespace BelviVo
{
    public class SplashScreen
    {
        /// <summary>
        /// Non-null only between ShowSplash and CloseSplash; CloseSplash and StartCloseTimer both
        /// check it.
        /// </summary>
        static SplashWindow _window;
        /// <summary>
        /// Set by ShowSplash and read by BuildLayout and Status; CloseSplash does not clear it.
        /// </summary>
        static Eto.Forms.Label _label;
        /// <summary>
        /// Keeping the timer in a field keeps it reachable until it fires, so the garbage collector
        /// cannot collect it early.
        /// </summary>
        static Timer _closeTimer;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ShowSplash(object owner)
        {
            // The label is created and stored in _label before CreateContent runs, because
            // BuildLayout reads _label when it builds the bottom row.
            Eto.Forms.Label statusLabel = new Eto.Forms.Label();
            SetLabelText(statusLabel, Imaging.StringResources.aJl2(23146));
            _label = statusLabel;
            _window = new SplashWindow((Eto.Forms.Control)CreateContent(), 360, 250);
            _window.Show();
            Helper.RequestRender();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Eto.Forms.Control BuildLayout()
        {
            // The icon comes from the edition code of the current version, so each edition can
            // show a different image.
            Eto.Drawing.Bitmap icon = BelviVo.UI.Icons.IconFactory.GetBitmap(GetIconResource(GetActualVersion()), 0);
            Eto.Forms.ImageView imageView = new Eto.Forms.ImageView
            {
                Image = icon
            };
            Eto.Forms.Label versionLabel = new Eto.Forms.Label();
            versionLabel.Text = (string)GetAssemblyVersion();
            // Bottom row: the status label first, then a null entry, then the version text, in
            // that order.
            Eto.Forms.StackLayout stack = BelviVo.UI.StandardLayouts.CreateHorizontalStack(new object[] { _label, null, versionLabel });
            Eto.Forms.TableLayout layout = new Eto.Forms.TableLayout();
            // Padding has an implicit conversion from int, so 6 becomes a padding of 6 on every
            // side.
            SetLayoutPadding(layout, ToPadding(6));
            // The image fills the first table row, and the label row goes in the second.
            layout.Rows.Add((Eto.Forms.TableRow)ToTableRow(imageView));
            layout.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell[] { (Eto.Forms.TableCell)ToTableCell(stack) }));
            return layout;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Status(object status)
        {
            // Calls made before ShowSplash are ignored.
            if (_label == null)
            {
                return;
            }
            // The cast accepts a string or null; any other type throws InvalidCastException.
            _label.Text = (string)status;
            Helper.RequestRender();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CloseSplash()
        {
            // Checking the field makes repeated calls harmless; only the first call closes the
            // window.
            if (_window != null)
            {
                CloseWindow(_window);
                _window = null;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void StartCloseTimer(int delay)
        {
            if (_window == null)
            {
                return;
            }
            SetStatus(GetLocalizedString(23166));
            // Due time is delay milliseconds and the period is -1 (Timeout.Infinite), so the
            // callback runs once. For example, a delay of 3000 closes the splash about three
            // seconds later.
            _closeTimer = new Timer(OnCloseTimer, null, delay, -1);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void OnCloseTimer(object state)
        {
            // Timer callbacks run on a thread-pool thread, so the close is marshalled to the UI
            // thread through the application's Invoke.
            InvokeOnUi(GetApplicationInstance(), new Action(() => CloseSplash()));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetLabelText(object label, object text)
        {
            ((Eto.Forms.TextControl)label).Text = (string)text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CreateContent()
        {
            return BuildLayout();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetActualVersion()
        {
            return QvxApp.ActualVersion;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetIconResource(object edition)
        {
            return ((Imaging.IProductEdition)edition).GetEditionCode();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetAssemblyVersion()
        {
            return HelperAssemblies.AssemblyVersionString;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Eto.Drawing.Padding ToPadding(int value)
        {
            // Relies on the implicit int-to-Padding conversion, which gives equal padding on all
            // four sides.
            return value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetLayoutPadding(object layout, Eto.Drawing.Padding padding)
        {
            ((Eto.Forms.TableLayout)layout).Padding = padding;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToTableRow(object control)
        {
            // Eto's implicit conversion wraps the control in a single-cell TableRow.
            return (Eto.Forms.TableRow)(Eto.Forms.Control)control;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToTableCell(object control)
        {
            // The same kind of implicit conversion wraps the control in a TableCell.
            return (Eto.Forms.TableCell)(Eto.Forms.Control)control;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CloseWindow(object window)
        {
            ((Eto.Forms.Window)window).Close();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetLocalizedString(int id)
        {
            // Looks up the display text for a numeric resource id.
            return Imaging.StringResources.aJl2(id);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetStatus(object status)
        {
            Status(status);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetApplicationInstance()
        {
            return Eto.Forms.Application.Instance;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InvokeOnUi(object application, object action)
        {
            ((Eto.Forms.Application)application).Invoke((Action)action);
        }
    }
}
