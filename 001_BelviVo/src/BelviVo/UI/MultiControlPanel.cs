/*
 * Hosts a set of controls in one panel and lays them out as a single control, a grid, nested
 * splitters or tabs, according to a mode. AddControl, Set and RemoveControl change the shared
 * control list and then call ShowControls, which sorts the list by Order and rebuilds Content from
 * it. Changing Mode through the property saves it to the main window layout settings and rebuilds.
 * In tabbed mode, selecting a tab that holds a map control makes it the active map.
 * BuildContextMenu adds commands that open or close map windows and switch the arrangement.
 */
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using BelviVo.UI.Maps;
using LanraVia.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviVo.UI
{
    public class MultiControlPanel : Eto.Forms.Panel
    {
        /// <summary>
        /// Controls in display order; ShowControls re-sorts it by Order before every layout, so
        /// this order is the one the layout uses.
        /// </summary>
        internal List<IControl> _controls;
        MultiControlPanelMode _mode;

        public MultiControlPanelMode Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                // Skips the save and the rebuild when the value is unchanged.
                if (_mode != value)
                {
                    _mode = value;
                    (QvxApp.Settings.MainWindowLayout as MainWindowLayout).MultiControlPanelMode = _mode;
                    ShowControls();
                }
            }
        }

        /// <summary>
        /// The constructor sets the backing field directly, so the initial mode is neither saved to
        /// settings nor laid out, and the panel starts hidden.
        /// </summary>
        public MultiControlPanel(MultiControlPanelMode mode)
        {
            _controls = new List<IControl>();
            Visible = false;
            _mode = mode;

        }

        /// <summary>
        /// A control already in the list is not inserted again. The position only applies before
        /// the Order sort in ShowControls runs.
        /// </summary>
        public void AddControl(IControl control, int position = int.MaxValue)
        {
            if (!_controls.Contains(control))
            {
                if (position < _controls.Count())
                {
                    _controls.Insert(position, control);
                }
                else
                {
                    _controls.Add(control);
                }
                ShowControls();
            }

            // Runs for new and existing controls alike, so adding a control that is already
            // present just brings its tab to the front. Visibility is not changed here.
            if (_controls.Contains(control))
            {
                Activate(control);
            }
        }

        /// <summary>
        /// Shows an existing control by activating it; otherwise replaces every current control
        /// with this one, so the panel then holds exactly one control.
        /// </summary>
        public void Set(IControl control)
        {
            if (_controls.Contains(control))
            {
                Activate(control);
                Visible = true;
                return;
            }
            _controls.Clear();
            _controls.Add(control);
            ShowControls();
            Visible = true;

        }

        /// <summary>
        /// Does nothing outside tabbed mode. It also returns early when Content is not a
        /// TabControl, for example when only one control is shown directly.
        /// </summary>
        private void Activate(IControl control)
        {
            if (Mode == MultiControlPanelMode.Tabbed)
            {
                var tabcontrol = Content as TabControl;
                if (tabcontrol == null)
                {
                    return;
                }
                foreach (var tabPage in tabcontrol.Pages)
                {
                    var page = tabPage.Content;
                    if (page.Equals(control))
                    {
                        tabcontrol.SelectedPage = tabPage;
                        break;
                    }
                }
            }
        }

        public void RemoveControl(IControl control)
        {
            if (_controls.Contains(control))
            {
                _controls.Remove(control);
                ShowControls();

            }
        }

        /// <summary>
        /// Iterates over a copy because RemoveControl changes the list. The break means at most one
        /// control, the first match, is removed. A null or empty name matches the first control.
        /// </summary>
        public void RemoveControlsByTypeName(string name)
        {
            foreach (var item in _controls.ToList())
            {
                if (name == item.GetType().Name || string.IsNullOrEmpty(name))
                {
                    RemoveControl(item);
                    break;
                }
            }
            // Hides the panel once it becomes empty and shows it otherwise.
            Visible = (_controls.Count > 0);
        }

        private void ShowControls()
        {
            // Skips rebuilding while the application shuts down, so the list can change without
            // the layout following it.
            if (QvxApp.ShutDownInProgress)
            {
                return;
            }
            _controls.Sort((a, b) => a.Order.CompareTo(b.Order));
            if (_controls.Count == 0)
            {
                Content = null;
                return;
            }
            else if (_controls.Count == 1)
            {
                // A single control is shown directly in every mode, without a grid, splitter or
                // tab.
                Content = _controls[0] as Eto.Forms.Control;
                return;
            }
            else if (Mode == MultiControlPanelMode.SplitterHorizontal || Mode == MultiControlPanelMode.SplitterVertical)
            {
                SplitterControls();
                return;
            }
            else if (Mode == MultiControlPanelMode.TableHorizontal|| Mode == MultiControlPanelMode.TableVertical)
            {
                TableControls();
                return;
            }
            if (Mode == MultiControlPanelMode.Tabbed)
            {
                TabbedControls();
            }
        }

        private void TableControls()
        {
            TableLayout grid = null;
            if (Mode == MultiControlPanelMode.TableHorizontal)
            {
                // TableLayout takes columns then rows: horizontal gives one row of n cells,
                // vertical one column. Both scale flags are true, so every cell shares the space.
                grid = new TableLayout(_controls.Count, 1);
                for (int j = 0; j < _controls.Count; j++)
                {
                    grid.Add(_controls[j] as Eto.Forms.Control, j, 0, true, true);
                }
            }
            else if (Mode == MultiControlPanelMode.TableVertical)
            {
                grid = new TableLayout(1, _controls.Count);
                for (int j = 0; j < _controls.Count; j++)
                {
                    grid.Add(_controls[j] as Eto.Forms.Control, 0, j, true, true);
                }
            }
            grid.Spacing = new Eto.Drawing.Size(2, 2);
            Content = grid;
        }

        /// <summary>
        /// Builds a chain of splitters in which each new splitter replaces the previous one's
        /// second panel, and sets positions so that all controls get equal shares.
        /// </summary>
        private void SplitterControls()
        {
            Eto.Forms.Splitter topdown = null;
            Eto.Forms.Splitter last = null;
            double count = _controls.Count();
            // Example with three controls: the first splitter is at 1/3 and holds controls 0 and
            // 1.
            double splitpos = 1.0 / count;
            for (int i = 0; i < _controls.Count(); i++)
            {
                if (i == 0)
                {
                    Splitter split = new Eto.Forms.Splitter
                    {
                        Orientation = Mode == MultiControlPanelMode.SplitterHorizontal ? Orientation.Horizontal : Orientation.Vertical,
                        FixedPanel = SplitterFixedPanel.None,
                        RelativePosition = splitpos,
                        Panel1 = _controls[0] as Eto.Forms.Control,
                    };
                    split.Panel2 = _controls[1] as Eto.Forms.Control;

                    topdown = split;
                    last = split;
                    // Skips index 1, which is already placed, so the loop continues at index 2.
                    i = 1;

                }
                else
                {
                    // Count drops by one at each step. With three controls, the inner splitter
                    // gets 1/2 of the remaining 2/3, so each control gets a third.
                    double d = 1.0 / (count-=1);
                    var split = new Eto.Forms.Splitter
                    {
                        Orientation = Mode == MultiControlPanelMode.SplitterHorizontal ? Orientation.Horizontal : Orientation.Vertical,
                        FixedPanel = SplitterFixedPanel.None,
                        RelativePosition = d,
                        Panel1 = last.Panel2 as Eto.Forms.Control,
                        Panel2 = _controls[i] as Eto.Forms.Control
                    };
                    // Nests the new splitter into the previous one, which already gave its second
                    // panel's control to the new splitter as Panel1.
                    last.Panel2 = split;
                    last = split;
                }
            }
            Content = topdown;

        }

        private void TabbedControls()
        {
            // A new TabControl is built on every rebuild and its selection handler is attached to
            // it.
            var tabcontrol = new Eto.Forms.TabControl();
            tabcontrol.BackgroundColor = SystemColors.Control;
            tabcontrol.SelectedIndexChanged += Tab_SelectedIndexChanged;

            foreach (var control in _controls)
            {
                tabcontrol.Pages.Add(new TabPage(control as Eto.Forms.Control) { Text = control.Title });
            }
            Content = tabcontrol;
        }

        private void Tab_SelectedIndexChanged(object sender, EventArgs e)
        {
            IControl control;
            control = (sender as Eto.Forms.TabControl).SelectedPage.Content as IControl;
            // The comparison is an exact type match, so subclasses of MapControlWithToolbar do not
            // become the active map.
            if (control.GetType().Equals(typeof(MapControlWithToolbar)))
            {
                QvxApp.MapsManager.Active = control as MapControlWithToolbar;
            }

        }

        public void BuildContextMenu(ContextMenuEx menu, Action<bool> newaction, Action closeaction, MapControlWithToolbar vw)
        {
            menu.Items.Add(new SeparatorMenuItem());
            // The new-window callback receives false here and true for the second entry, which
            // starts out disabled.
            var OpenNewMapview = new PopupMenuCommandEx((s, e) => newaction.Invoke(false))
            {
                Text = AppResources.TextNewMapWindow,
                AllowedInitially = LicenseFeature.MultiMapwindows,
            };
            menu.Items.Add(OpenNewMapview, 0);
            var OpenNewMapviewCurrent = new PopupMenuCommandEx((s, e) => newaction.Invoke(true))
            {
                Text = AppResources.TextNewMapWindow + StringResources.aJl2(30240),
                Enabled = false,
                AllowedInitially = LicenseFeature.MultiMapwindows
            };
            menu.Items.Add(OpenNewMapviewCurrent, 0);
            menu.Items.Add(new SeparatorMenuItem());
            // Each arrangement command goes through the Mode setter, so picking one saves the
            // choice and rebuilds the layout. Checked reflects the mode at the time the menu is
            // built.
            var tabs = new PopupMenuCheckCommand((s, e) => { Mode = MultiControlPanelMode.Tabbed; })
            {
                Text = string.Format(AppResources.ArrangeIn, AppResources.ArrangeTabs),
                Checked = Mode == MultiControlPanelMode.Tabbed,
                AllowedInitially = LicenseFeature.MultiMapwindows
            };
            menu.Items.Add(tabs, 0);

            var horizontal = new PopupMenuCheckCommand((s, e) => { Mode = MultiControlPanelMode.TableHorizontal; })
            {
                Text = string.Format(AppResources.ArrangeIn, AppResources.ArrangeHorizonzal),
                Checked = Mode == MultiControlPanelMode.TableHorizontal,
                AllowedInitially = LicenseFeature.MultiMapwindows
            };
            menu.Items.Add(horizontal, 0);

            var vertical = new PopupMenuCheckCommand((s, e) => { Mode = MultiControlPanelMode.TableVertical; })
            {
                Text = string.Format(AppResources.ArrangeIn, AppResources.ArrangeVertical),
                Checked = Mode == MultiControlPanelMode.TableVertical,
                AllowedInitially = LicenseFeature.MultiMapwindows
            };
            menu.Items.Add(vertical, 0);
            menu.Items.Add(new SeparatorMenuItem());
            var close = new PopupMenuCommandEx((s, e) => closeaction.Invoke()) { Text = AppResources.TextCloseMapWindow};
            // Closing is offered only when more than one control is present, so the last window
            // cannot be closed from this menu.
            close.Enabled=_controls.Count>1;
            menu.Items.Add(close, 0);
        }
    }
}
