/*
 * Shows a borderless about dialog with the configured logo, a read-only text box and a bottom row
 * holding a view picker and a close button. Choosing a picker entry replaces the text box contents
 * with about info, debug diagnostic messages, license text or release notes. The about text is
 * rebuilt on every read, and the constructor sets the close button before building the layout,
 * which places that button in its bottom row. When loaded, the dialog is brought to the front
 * relative to the main window.
 */
using System;
using System.Collections.Generic;

using Eto.Forms;
using Eto.Drawing;

using LanraVia;
using LanraVia.Localization;

using BelviVo.UI;
using BelviVo.UI.Icons;
using Imaging;

namespace BelviVo
{
    public class AboutDialog : Dialog
    {
        public AboutDialog()
        {
            Width = 360;
            Height = 450;
            BackgroundColor = Colors.LightGrey;
            WindowStyle = WindowStyle.None;
            Owner = QvxApp.MainWindow;
            // This must be assigned before CreateContent runs on the next lines, because the
            // layout's bottom row uses DefaultButton.
            DefaultButton = new SyncButton { Text = AppResources.CloseButton, Width = 100 };
            DefaultButton.Click += (s, e) => Close(); ;
            Content = CreateContent();
        }


        private string AboutText
        {
            get
            {
                // Each read rebuilds the text from scratch, so switching back to About shows the
                // current values, including the server address.
                string txt = "";
                HelperX.AddLine (ref txt, QvxApp.OemConfig.Impressum + Environment.NewLine);
                HelperX.AddLine (ref txt, HelperAssemblies.AllAssemblyInfos + Environment.NewLine);
                HelperX.AddLine (ref txt, QvxApp.AboutInfo  + Environment.NewLine);
                HelperX.AddLine (ref txt, QvxApp.AccountManager.ReadServerAddress ());
                HelperX.AddLine (ref txt, Credits.CreditList ());
                return txt;
            }
        }



        Control CreateContent ()
        {
            var tabLayout = new TableLayout ();
            tabLayout.Padding = 6;
            tabLayout.Spacing = new Size (5,5);

            var bitmap = IconFactory.GetBitmap (QvxApp.OemConfig.Icon, 0);
            var logoView = new ImageView { Image = bitmap};

            tabLayout.Rows.Add (logoView);

            // The picker starts on About, matching the initial text given to the text box below.
            var viewSelect = new OptionPicker<ViewOption> ("", 0, 0, 0);
            viewSelect.SetValuesWithSelection (new List <ViewOption> () {ViewOption.About, ViewOption.Diagnose, ViewOption.License, ViewOption.ReleaseNotes}, ViewOption.About);


            var txt = new TextBoxReadonly { Wrap = true, Text = AboutText };

            viewSelect.OnNewValue += v => {
                switch (v) {
                    case ViewOption.Diagnose:
                        txt.Text = QvxApp.Diagnose.GetAllMessages (LanraVia.Diagnose.EventType.Debug, "");
                        break;
                    case ViewOption.ReleaseNotes:
                        txt.Text = Helper.ReleaseNotes;
                        break;
                    case ViewOption.License:
                        txt.Text = Helper.LicenseText;
                        break;
                    // Catches About, the only option without its own case.
                    default:
                        txt.Text = AboutText;
                        break;
                }
                // Resetting the caret after every swap makes each view start at the beginning of
                // its new text.
                txt.CaretIndex = 0;
            };

            // ScaleHeight lets this row take the leftover height, so the text box grows with the
            // dialog.
            tabLayout.Rows.Add (new TableRow (txt) {ScaleHeight = true});

            tabLayout.Rows.Add (StandardLayouts.CreateHorizontalStack (viewSelect, null, DefaultButton));

            return tabLayout;
        }


        enum ViewOption {
            About,
            Diagnose,
            ReleaseNotes,
            License
        }

        protected override void OnLoad (EventArgs a)
        {
            base.OnLoad (a);
            EtoHelper.BringToFront (this, QvxApp.MainWindow);

        }


    }
}
