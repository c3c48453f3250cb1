/*
 * Builds a modal dialog that puts caller-supplied content between a text block and a bottom button
 * row. The button row holds a keep-open checkbox, a help link, an initially hidden extra link and
 * optional OK and Cancel buttons. Clicking OK runs the caller's action, then closes the dialog
 * unless the checkbox is checked. When position restoring is enabled, the stored window position
 * is loaded in OnPreLoad and saved in OnClosing. Public methods let callers adjust the extra link,
 * the abort button label and the checkbox after construction.
 */
using System;
using System.ComponentModel;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Localization;
using QvLoc.Resources;

namespace BelviVo.UI {
    public class DialogEx : Eto.Forms.Dialog {
        Eto.Forms.CheckBox _checkboxKeepopen;
        /// <summary>
        /// Set once in the constructor and read by both OnPreLoad and OnClosing, so the position is
        /// loaded and saved together or not at all.
        /// </summary>
        bool _restorePosition;

        // this can be shown (and once again hidden) to have an additional button
        Eto.Forms.LinkButton _extraLink;

        /// <summary>
        /// Gives no OK action, so no OK button is created and the dialog closes only through Cancel
        /// or the window frame.
        /// </summary>
        public DialogEx(string title, string text, Eto.Forms.Control content, string wikichapter) :
               this(title, text, content, wikichapter, null, true, true, false)
        {
        }

        /// <summary>
        /// The OK button is only created if an okaction is given.
        /// Set hidecancelbutton to true to omit the cancel button.
        /// </summary>
        public DialogEx(string title, string text, Eto.Forms.Control content, string wikichapter, Action okaction = null,
                        bool resizable = true, bool restoreposition = true, bool hidecancelbutton = false) {
            Title = title;
            // The main window becomes the owner, and its icon is reused on the next line.
            Owner = (Window)QvxApp.MainWindow;
            Icon = QvxApp.MainWindow.Icon;
            MinimumSize = new Size(300, 200);
            Size = new Size(400, 350);
            Resizable = resizable;
            _restorePosition = restoreposition;

            _checkboxKeepopen = new Eto.Forms.CheckBox();
            _checkboxKeepopen.Text = Resources7.r2229;

            Eto.Forms.Button okbutton = null;
            if (okaction != null) {
                okbutton = new Imaging.SyncButton() { Text = AppResources.DialogOk };
                okbutton.Click += (s, e) => {
                    okaction();
                    // Checked is a nullable bool, so both unchecked and indeterminate close the
                    // dialog.
                    var keepopen = _checkboxKeepopen.Checked;

                    if (keepopen != true)
                        Close();
                };

                // DefaultButton responds to Enter, and OnShownFocusDefault focuses it once
                // AttachShownHandler has been called.
                DefaultButton = okbutton;
            }

            Eto.Forms.Button cancelbutton = null;
            if (!hidecancelbutton) {
                cancelbutton = new Imaging.SyncButton() { Text = AppResources.DialogCancel };

                // AbortButton responds to Escape, and SetCancelText and SetCloseText relabel this
                // same button later.
                AbortButton = cancelbutton;
                cancelbutton.Click += (s, e) => {
                    Close();
                };
            }

            var helplink = new Eto.Forms.LinkButton(){ Text = AppResources.HelpPageTitle };
            // The help link is always created but shown only when a chapter name is given.
            helplink.Visible = !string.IsNullOrEmpty(wikichapter);
            helplink.Click += (s, e) => {
                Helper.OpenHelpPage(wikichapter);
            };

            // Stays hidden until SetExtraLink gives it a text and target.
            _extraLink = new Eto.Forms.LinkButton() { Visible = false };

            // button row at the bottom
            var buttonrow = new Eto.Forms.TableLayout();
            buttonrow.Padding = new Padding(6, 12, 6, 6);
            buttonrow.Spacing = new Size(6, 0);
            // The null cell is an empty spacer between the links on the left and the OK and Cancel
            // buttons on the right.
            buttonrow.Rows.Add(new Eto.Forms.TableRow(
                _checkboxKeepopen, helplink, _extraLink, null, okbutton, cancelbutton));

            // main window contents
            var layout = new Eto.Forms.TableLayout();
            layout.Padding = 0;

            // text block
            layout.Rows.Add(new Eto.Forms.TableRow(
                                new Eto.Forms.TableCell(StandardLayouts.CreateLabelTable(text))));

            // Only this row scales in height, so space gained by resizing goes to the content
            // while the text and button rows keep their size.
            layout.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(content)) { ScaleHeight = true });

            // and button row
            layout.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(buttonrow)));

            Content = layout;
        }

        /// <summary>
        /// Add an extra link button on the left to the dialog.
        /// </summary>
        public void SetExtraLink(string text, string link) {
            _extraLink.Text = text;
            _extraLink.Visible = true;

            // Opens the link passed to this call when the extra link is clicked.
            _extraLink.Click += (s, e) => {
                Helper.OpenUrl(link);
            };
        }

        public void SetCancelText() {
            AbortButton.Text = AppResources.DialogCancel;
        }

        public void SetCloseText() {
            AbortButton.Text = AppResources.CloseButton;
        }

        protected override void OnPreLoad(EventArgs e) {
            base.OnPreLoad(e);

            // Paired with the save in OnClosing, and both are skipped when restoreposition was
            // false.
            if (_restorePosition)
                EtoHelper.LoadWindowPosition(this);
        }

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
        }

        protected override void OnClosing(CancelEventArgs e) {
            base.OnClosing(e);

            if (_restorePosition)
                EtoHelper.SaveWindowPosition(this);
        }

        /// <summary>
        /// Call after construction so the default button receives focus when the dialog appears.
        /// </summary>
        public void AttachShownHandler() {
            Shown += OnShownFocusDefault;
        }

        public void HideKeepOpen() {
            // Unchecking as well as hiding means OK always closes the dialog once the checkbox is
            // hidden.
            _checkboxKeepopen.Visible = false;
            _checkboxKeepopen.Checked = false;
        }

        public void ShowKeepOpen() {
            _checkboxKeepopen.Visible = true;
            // Checked by default, so after OK the dialog stays open until the user clears the box.
            _checkboxKeepopen.Checked = true;
        }

        void OnShownFocusDefault(object sender, EventArgs e) {
            // The null-conditional covers dialogs built without an OK action, where DefaultButton
            // was never set.
            DefaultButton?.Focus();
        }
    }
}
