/*
 * Customises how Eto.Forms controls look and behave on WPF by registering style handlers that work
 * on each control's native WPF object. RegisterStyles wires the StyleHandlers methods into Eto's
 * style registry, and those methods then adjust context menus, grids, tree grids and buttons.
 * Shared WPF Style objects and brushes are built once by static field initializers, which run in
 * declaration order, so the brush fields are set as side effects of the Create methods. The grid
 * and tree grid handlers both call IsModifierKeyDown so that Ctrl- and Shift-clicks keep WPF's
 * normal multi-selection.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Eto.Forms;
using Eto.Wpf.Forms;
using Eto.Wpf.Forms.Controls;
using Eto.Wpf.Forms.Menu;
using Button = System.Windows.Controls.Button;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Control = System.Windows.Controls.Control;
using Keyboard = System.Windows.Input.Keyboard;
using MouseButtonState = System.Windows.Input.MouseButtonState;
using Panel = System.Windows.Controls.Panel;
using TreeGridView = Eto.Forms.TreeGridView;

namespace BelviVo.Windows;

public partial class EtoStuff
{
    /// <summary>
    /// These brushes are assigned during static initialization: Green by
    /// CreateMouseOverHighlightStyle2, AlternateRowsColor and SplitterColor by
    /// CreateDragOverHighlightStyle, and MouseOverCellColor by CreateMouseOverHighlightStyle.
    /// </summary>
    static private Brush AlternateRowsColor;
    static private Brush MouseOverCellColor;
    static private Brush Green;
    static private Brush SplitterColor;
    /// <summary>
    /// Initializers run top to bottom when the class is first used, so every style and its brushes
    /// exist before any handler or property reads them.
    /// </summary>
    private static readonly Style disabledImageButtonGrayStyle = CreateDisabledImageButtonGrayStyle();
    private static readonly Style mouseOverHighlightStyle2 = CreateMouseOverHighlightStyle2();
    private static readonly Style mouseOverHighlightStyle = CreateMouseOverHighlightStyle();
    private static readonly Style dragOverHighlightStyle = CreateDragOverHighlightStyle();

    /// <summary>
    /// Returns true while either Ctrl key or either Shift key is held; Alt is not checked.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static bool IsModifierKeyDown()
    {
        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            return true;
        return (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift));
    }

    /// <summary>
    /// Binds each StyleHandlers method to an Eto handler type. A null style name applies the
    /// handler to every widget of that type, while the named entries apply only to widgets given
    /// that style.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RegisterStyles()
    {
        Eto.Style.Add("cm", new Eto.StyleHandler<ContextMenuHandler>(StyleHandlers.Default.ConfigureContextMenu));
        Eto.Style.Add(null, new Eto.StyleHandler<SplitterHandler>(StyleHandlers.Default.htm));
        Eto.Style.Add(null, new Eto.StyleHandler<GridViewHandler>(StyleHandlers.Default.ConfigureGridView));
        Eto.Style.Add(null, new Eto.StyleHandler<TreeGridViewHandler>(StyleHandlers.Default.ConfigureTreeGridView));
        Eto.Style.Add(Imaging.StringResources.aJl2(23790), new Eto.StyleHandler<ButtonHandler>(StyleHandlers.Default.ConfigureButton));
    }

    /// <summary>
    /// The trigger sets Opacity to 0.3 while IsEnabled is false, so a disabled button is drawn at
    /// 30% opacity and returns to normal once it is enabled again.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Style CreateDisabledImageButtonGrayStyle()
    {
        var style = new Style();
        var style2 = style.Triggers;
        var trigger = new Trigger();
        trigger.Property = UIElement.IsEnabledProperty;
        trigger.Value = false;
        var setters = trigger.Setters;
        var setter = new Setter();
        setter.Property = UIElement.OpacityProperty;
        setter.Value = 0.3;
        setters.Add(setter);
        style2.Add(trigger);
        return style;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public EtoStuff()
    {
    }

    /// <summary>
    /// Sets the Green brush as a side effect, then builds a style that lowers Opacity to 0.8 while
    /// the pointer is over the element.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Style CreateMouseOverHighlightStyle2()
    {
        Green = new SolidColorBrush(Color.FromRgb(1, 243, 1));
        var style = new Style();
        var style2 = style.Triggers;
        var trigger = new Trigger();
        trigger.Property = UIElement.IsMouseOverProperty;
        trigger.Value = true;
        var setters = trigger.Setters;
        var setter = new Setter();
        setter.Property = UIElement.OpacityProperty;
        setter.Value = 0.8;
        var setter2 = setter;
        setters.Add(setter2);
        style2.Add(trigger);
        return style;
    }

    /// <summary>
    /// Only fills AlternateRowsColor and SplitterColor; the returned style has no setters or
    /// triggers.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Style CreateDragOverHighlightStyle()
    {
        AlternateRowsColor = new SolidColorBrush(Color.FromRgb(242, 249, 255));
        SplitterColor = new SolidColorBrush(Color.FromRgb(217,217,217));
        var style = new Style();
        return style;
    }

    /// <summary>
    /// MouseOverCellColor is created first because the background setter stores that brush as its
    /// value; while hovered, the element gets that background and black text.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Style CreateMouseOverHighlightStyle()
    {
        MouseOverCellColor = new SolidColorBrush(Color.FromRgb(229, 243, 255));
        var style = new Style();
        var style2 = style.Triggers;
        var trigger = new Trigger
        {
            Property = UIElement.IsMouseOverProperty,
            Value = true
        };
        var setters = trigger.Setters;
        var setter = new Setter();
        setter.Property = Control.BackgroundProperty;
        setter.Value = MouseOverCellColor;
        var setter2 = setter;
        setters.Add(setter2);
        var setters2 = trigger.Setters;
        var setter3 = new Setter();
        setter3.Property = Control.ForegroundProperty;
        setter3.Value = System.Windows.Media.Brushes.Black;
        setters2.Add(setter3);
        style2.Add(trigger);
        return style;
    }

    // ============================================================
    // StylesAndWorkarounds - Implicit Styles
    // https://github.com/picoe/Eto/wiki/StylesAndWorkarounds#grid-aka-datagrid
    // ============================================================
    private sealed partial class StyleHandlers
    {
        /// <summary>
        /// Single shared instance whose methods RegisterStyles binds as delegates.
        /// </summary>
        public static readonly StyleHandlers Default = new StyleHandlers();

#pragma warning disable CS0649
        public void ConfigureContextMenu(
#pragma warning restore CS0649
            ContextMenuHandler handler
        )
        {
            // The closure captures this menu, so each configured menu scales only its own items.
            var cm = handler.Control;
            var scalefont = new System.Action<double>(delegate(double f)
            {
                foreach (var item in ((ItemsControl)cm).Items)
                {
                    var mi = item as System.Windows.Controls.MenuItem;
                    if (mi != null)
                    {
                        mi.FontSize *= f;
                    }
                }
            });
            // Opened doubles each item's size and Closed halves it, so a size of 12 becomes 24
            // while open and 12 again after closing. Only direct MenuItem children are scaled;
            // items in nested submenus keep their size.
            cm.Opened += (RoutedEventHandler)delegate { scalefont(2.0); };
            cm.Closed += (RoutedEventHandler)delegate { scalefont(0.5); };
        }

#pragma warning disable CS0649
        public void ConfigureGridView(
#pragma warning restore CS0649
            GridViewHandler handler)
        {
            var swcgrid = ((DataGrid)handler.Control);

            // Turns off WPF data-binding trace output for the whole process; it is repeated for
            // every grid configured, with the same effect.
            PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Off;
            
            // Only rows in view get generated containers, which keeps large item sources cheap to
            // scroll.
            swcgrid.EnableRowVirtualization = true;

            // this fixes a problem that clicking on a non selected row when there is
            // more than one row in the grid doesn't get
            // the event triggered.
            var row = (object)null;
            // row and p0 are shared by both handlers of this grid: the press records the clicked
            // selected row and where it was pressed, and the release reads them.
            var p0 = default(System.Windows.Point);
            swcgrid.PreviewMouseDown += delegate (object sender, MouseButtonEventArgs e)
            {
                if (IsModifierKeyDown())
                    return;
                // Cleared on every plain press so that a row from an earlier click is not applied
                // by a later release.
                row = null;
                if (e.LeftButton == MouseButtonState.Pressed && swcgrid.SelectedItems.Count > 1)
                {
                    // simulate doing a lclick on an unselected row when you have more than one row selected
                    var p = e.GetPosition(swcgrid);
                    int col;
                    int col1;
                    // The returned item is what gets compared with the selection; the column
                    // outputs are not used.
                    row = handler.GetCellAt(new Eto.Drawing.PointF((float) p.X, (float) p.Y), out col, out col1);
                    // A press on an unselected row is left to the grid, which selects that row in
                    // its usual way.
                    if (!swcgrid.SelectedItems.Contains(row))
                        return;
                    swcgrid.Focus();
                    p0 = e.GetPosition(swcgrid);
                    // Marking the press handled stops the grid from collapsing the selection on
                    // press, so the multi-row selection survives until the release decides.
                    e.Handled = true;
                }
                else if (e.RightButton == MouseButtonState.Pressed)
                {
                    // A right press only takes focus and is not marked handled, so the grid still
                    // processes it.
                    swcgrid.Focus();
                }
            };
            swcgrid.PreviewMouseUp += delegate (object sender, MouseButtonEventArgs e)
            {
                if (IsModifierKeyDown())
                    return;
                // Null means the press did not start the deferred single-row selection.
                if (row == null)
                    return;
                var p = e.GetPosition(swcgrid);
                // Exact point comparison: any pointer movement between press and release, as in a
                // drag, leaves the multi-selection intact.
                if (p0 != p)
                    return;
                // Example: with rows A, B and C selected, a plain click on B without moving leaves
                // B as the only selected row.
                swcgrid.SelectedItem = row;
                e.Handled = true;
            };
        }

        /// <summary>
        /// Same deferred-click handling as ConfigureGridView on the tree grid's native control;
        /// binding tracing and virtualization are not touched here.
        /// </summary>
        public void ConfigureTreeGridView(
            TreeGridViewHandler handler
        )
        {
            var swcgrid = handler.Control;
            var p0 = default(System.Windows.Point);


            var row = (object)null;

            swcgrid.PreviewMouseDown += delegate (object sender, MouseButtonEventArgs e)
            {
                if (IsModifierKeyDown())
                    return;
                row = null;
                if (e.LeftButton == MouseButtonState.Pressed && swcgrid.SelectedItems.Count > 1)
                {
                    var p = e.GetPosition(swcgrid);
                    int col;
                    row = handler.GetCellAt(new Eto.Drawing.PointF((float) p.X, (float) p.Y), out col);
                    if (!swcgrid.SelectedItems.Contains(row))
                        return;
                    swcgrid.Focus();
                    p0 = e.GetPosition(swcgrid);
                    e.Handled = true;
                }
                else if (e.RightButton == MouseButtonState.Pressed)
                {
                    swcgrid.Focus();
                }
            };

            swcgrid.PreviewMouseUp += delegate (object sender, MouseButtonEventArgs e)
            {
                if (IsModifierKeyDown())
                    return;
                if (row == null)
                    return;
                var p = e.GetPosition(swcgrid);
                if (p0 != p)
                    return;
                swcgrid.SelectedItem = row;
                e.Handled = true;
            };
        }

#pragma warning disable CS0649
        public void ConfigureButton(
#pragma warning restore CS0649
            ButtonHandler handler)
        {
            // The transparent one-pixel border keeps the button's layout size while hiding the
            // frame.
            var uc = handler.Control;
            uc.BorderBrush = new SolidColorBrush(Colors.Transparent);
            uc.BorderThickness = new Thickness(1, 1, 1, 1);

            // Text starting with that resource string is replaced by an empty string, so the
            // button shows no caption.
            if(handler.Text !=null && handler.Text.StartsWith(Imaging.StringResources.aJl2(226226)))
                handler.Text = string.Empty;
            // Replaces any existing Style on the button with the shared one that dims it to 0.3
            // opacity while disabled.
            uc.Style = DisabledImageButtonGrayStyle;
            // Clicking the button does not take keyboard focus, and Tab navigation skips it.
            uc.Focusable = false;
        }
    }

    /// <summary>
    /// These read-only properties return the single instances built during static initialization,
    /// so each call returns the same object.
    /// </summary>
    private static Style DisabledImageButtonGrayStyle
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return disabledImageButtonGrayStyle;
        }
    }

    private static Style MouseOverHighlightStyle2
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return mouseOverHighlightStyle2;
        }
    }

    private static Style MouseOverHighlightStyle
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return mouseOverHighlightStyle;
        }
    }

    private static Style DragOverHighlightStyle
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return dragOverHighlightStyle;
        }
    }
}
