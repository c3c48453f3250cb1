/*
 * Lets a coordinate be typed and passed to a DrawManager through its ProcessClickAt method.
 * EnterCoordinateControl builds a panel holding a group box with a CoordinateBox and a send
 * button. Its event handlers and the fields they read live in one ControlState instance. The
 * CoordinateBox turns the button on or off through a callback, and a click sends the box's current
 * coordinate to the manager. EnterCoordinate owns one such panel and, through IsActive, creates,
 * shows and closes a FormEx around it, unchecking a CheckButtonEx when the window closes.
 */
using System;

namespace SylaNor.Maps.World.Draw {
    public class EnterCoordinateControl : Eto.Forms.Panel {
        public EnterCoordinateControl(DrawManager manager) {
            // The handlers wired below are methods of this state object, so the manager, box and
            // button must all be stored in it before any of them can run.
            EnterCoordinateControl.ControlState b = new EnterCoordinateControl.ControlState();
            b.manager = manager;
            int c = 80;
            int d = 200;

            Eto.Forms.GroupBox j = new Eto.Forms.GroupBox();
            SetGroupBoxText(j, GetCoordinateText());
            Eto.Forms.GroupBox e = j;

            b.coobox = null;
            EnterCoordinateControl.ControlState k = b;
            Eto.Forms.Button l = new Eto.Forms.Button();
            SetTextControlText(l, GetResourceString(50220));
            // The button starts disabled, and in this constructor only the CoordinateBox callback
            // can enable it, so nothing is sent until the box has reported through that callback.
            SetControlEnabled(l, false);
            k.sendButton = l;

            b.sendButton.Click +=
                new System.EventHandler<System.EventArgs>(b.OnButtonClick);
            // The box gets SetButtonEnabled as its callback, which writes to sendButton, so the
            // button has to be stored in the state before the box is created.
            System.Action<bool> f = new System.Action<bool>(b.SetButtonEnabled);
            // The box starts at Coordinate.Empty and uses the same resource text as the group box
            // title.
            b.coobox = new BelviVo.UI.CoordinateBox((string)
                GetCoordinateText(), (LanraVia.Geo.Coordinate)GetEmptyCoordinate(), f, c, d);
            ((Eto.Forms.Panel)e).Content = (Eto.Forms.Control)
                BelviVo.UI.StandardLayouts.CreateVerticalStack(new object[] {
                    b.coobox, b.sendButton
                });

            SetGroupBoxText(new Eto.Forms.GroupBox(), GetGroupTitle());
            Eto.Forms.Button i = new Eto.Forms.Button();
            SetTextControlText(i, GetResourceString(50220));
            ((Eto.Forms.Control)i).Enabled = false;
            i.Click += new
                System.EventHandler<System.EventArgs>(b.OnCoordinateSelected);

            // The padding is 6 on every side, from the int-to-Padding conversion, and the
            // coordinate group box is the panel's only content.
            SetPadding(this, ToPadding(6));
            SetPanelContent(this, BelviVo.UI.StandardLayouts.CreateVerticalStack(new
                object[] {e}));
        }

        internal static object GetCoordinateText() { return LanraVia.Localization.AppResources.TextCoordinate; }

        internal static void SetGroupBoxText(object groupBox, object text) {
            ((Eto.Forms.GroupBox)groupBox).Text = (string)text;
        }

        internal static object GetResourceString(int id) { return Imaging.StringResources.aJl2(id); }

        internal static void SetTextControlText(object control, object text) {
            ((Eto.Forms.TextControl)control).Text = (string)text;
        }

        internal static void SetControlEnabled(object control, bool enabled) {
            ((Eto.Forms.Control)control).Enabled = enabled;
        }

        internal static object GetEmptyCoordinate() { return LanraVia.Geo.Coordinate.Empty; }

        internal static object GetGroupTitle() { return QvLoc.Resources.Resources7.r0776; }

        internal static Eto.Drawing.Padding ToPadding(int padding) { return (Eto.Drawing.Padding)padding; }

        internal static void SetPadding(object panel, Eto.Drawing.Padding padding) {
            ((Eto.Forms.Panel)panel).Padding = padding;
        }

        internal static void SetPanelContent(object panel, object content) {
            ((Eto.Forms.Panel)panel).Content = (Eto.Forms.Control)content;
        }

        /// <summary>
        /// Holds the manager, box and button shared by the handlers bound in the
        /// EnterCoordinateControl constructor; each panel creates one instance.
        /// </summary>
        private sealed class ControlState {
            public DrawManager manager;
            public BelviVo.UI.CoordinateBox coobox;
            public Eto.Forms.Button sendButton;

            /// <summary>
            /// Reads the coordinate the box holds at click time, not when the button was enabled,
            /// and hands it to the manager's ProcessClickAt.
            /// </summary>
            internal void OnButtonClick(object s, System.EventArgs e) {
                LanraVia.Geo.Coordinate b =
                    (LanraVia.Geo.Coordinate)GetCoordinate(coobox);
                SendCoordinate(manager, b);
            }

            internal void SetButtonEnabled(bool ok) {
                SetControlEnabled(sendButton, ok);
            }

            internal void OnCoordinateSelected(object s, System.EventArgs e) {
                LanraVia.Geo.Coordinate b = coobox.Coordinate;
                SendCoordinate(manager, b);
            }

            internal static
                object GetCoordinate(object coordinateBox) {
                return ((BelviVo.UI.CoordinateBox)coordinateBox).Coordinate;
            }

            internal static void SendCoordinate(object manager, object coordinate) {
                ((DrawManager)manager).ProcessClickAt((LanraVia.Geo.Coordinate)coordinate);
            }

            internal static void SetControlEnabled(object control, bool enabled) {
                ((Eto.Forms.Control)control).Enabled = enabled;
            }
        }
    }

    /// <summary>
    /// Keeps a form around the panel in step with a check button: the form is created on activation
    /// and dropped whenever it closes.
    /// </summary>
    public class EnterCoordinate {
        private BelviVo.UI.Controls.FormEx _form;
        private BelviVo.UI.CheckButtonEx _command;

        /// <summary>
        /// Each EnterCoordinate has its own panel, which sends to its own draw manager.
        /// </summary>
        private EnterCoordinateControl _control { get; set; }

        public EnterCoordinate(BelviVo.UI.CheckButtonEx command, DrawManager manager) {
            SetControl(new EnterCoordinateControl(manager));
            _command = command;
        }

        public bool IsActive {
            // True only while a form exists and is visible; before the first activation, or after
            // any close, the form is null and this gives false.
            get {
                if ((object)_form == null) {
                    return false;
                }

                return IsFormVisible(_form);
            }
            set {
                // Activating reuses the current form or builds a new 400 by 300 form around the
                // stored panel, then subscribes to Closing and shows it.
                if (value) {
                    if ((object)_form == null) {
                        _form = new
                                BelviVo.UI.Controls.FormEx(
                                    (string)GetFormTitle(), (Eto.Forms.Control)
                                    GetControl(), true, true){ Size = new Eto.Drawing.Size(400, 300) };
                    }

                    ((Eto.Forms.Window)_form).Closing += new
                        System.EventHandler<System.ComponentModel.
                            CancelEventArgs>(OnFormClosing);
                    ShowForm(_form);
                    return;
                }

                // The handler is removed before closing, so a close started here does not run
                // OnFormClosing and uncheck the command. The form is then cleared so the next
                // activation builds a new one.
                if ((object)_form != null) {
                    ((Eto.Forms.Window)_form).Closing -= new
                        System.EventHandler<System.ComponentModel.
                            CancelEventArgs>(OnFormClosing);
                    CloseForm(_form);
                    _form = null;
                }
            }
        }

        /// <summary>
        /// Runs only for closes the setter did not start, because the setter removes this handler
        /// first. It clears the form so IsActive reads false and unchecks the command to match.
        /// </summary>
        private void OnFormClosing(
            object sender, System.ComponentModel.CancelEventArgs e) {
            _form = null;
            SetCommandChecked(_command, false);
        }

        internal void SetControl(object control) {
            _control = (EnterCoordinateControl)control;
        }

        internal static bool IsFormVisible(object form) { return ((Eto.Forms.Control)form).Visible; }

        internal static object GetFormTitle() { return QvLoc.Resources.Resources7.r0776; }

        internal object GetControl() { return _control; }

        internal static void ShowForm(object form) {
            ((Eto.Forms.Form)form).Show();
        }

        internal static void CloseForm(object form) {
            ((Eto.Forms.Window)form).Close();
        }

        internal static void SetCommandChecked(object command, bool isChecked) {
            ((BelviVo.UI.CheckButtonEx)command).SetChecked(isChecked);
        }
    }
}
