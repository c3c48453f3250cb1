/*
 * Builds and shows a modal dialog from the settings panel where the user enters an account e-mail
 * and a PIN to verify a sub-account. Each text change in either box reruns one local routine that
 * decides whether OK is enabled and which hint is shown. Clicking OK sends the pair to the account
 * manager asynchronously, reloads account info and shows the returned message. Layout margins grow
 * by two pixels on Mac, and a helper page object supplies the Enter and Escape buttons and wires
 * the OK and Cancel buttons.
 */
using System;
using System.Collections.Generic;

using Eto.Drawing;
using Eto.Forms;

using static mp.QvX;
using static mp.Helper;
using static mp.Localization.AppResources;
using LocationSimulator;
using static mp.Geometry;
using static mp.Geometry.Projections;
using Newtonsoft.Json;
using System.Security.AccessControl;
using QvWpd;
using BelviVo.UI;
using mp;
using BelviVo;
using Eto.Forms.ThemedControls;

namespace mp
{
    public partial class MV3_SettingsPanel : Panel
    {


        /// <summary>
        /// The locals below are captured by the nested functions and event handlers, so they stay
        /// alive as long as the dialog does.
        /// </summary>
        void ShowAccountDlg()
        {
            // Prefilled with the current sub-account's name; when there is none, the
            // null-conditional and ?? give an empty box, which keeps OK disabled.
            var _accountbox = new LabelTextbox
            {
                VerticalAlignment = VerticalAlignment.Center,
                Width = 150,
                MaxLength = 80,
                Text = (BelviVo.QvxApp.AccountManager.GetCurrentSubAccount()?.Name) ?? "",
                Anchor = AnchorStyles.Right | AnchorStyles.Left
            };

            // The PIN box starts empty and takes at most 20 characters; its content must pass
            // WF.IsValidInput before OK can be enabled.
            var _pinbox = new LabelTextbox
            {
                VerticalAlignment = VerticalAlignment.Center,
                Width = 150,
                MaxLength = 20,
                Anchor = AnchorStyles.Right | AnchorStyles.Left
            };

            Label _statuslabel = new Label()
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
                Width = -1
            };

            // Starts disabled and stays so until a text change runs update_statuslabel, since
            // nothing calls it while the dialog is being built.
            ButtonWithProgress _okbutton = new ButtonWithProgress()
            {
                Text = AppResources.AccountVerifyBtnEnter,
                Enabled = false,
                Anchor = AnchorStyles.Right
            };

            var _cancelbutton = new Button()
            {
                Text = AppResources.Dlg_Cancel,
                Anchor = AnchorStyles.None
            };

            // Recomputes the OK state and the hint from both boxes. Any exception from the account
            // manager or the validation is swallowed, so the button and label keep whatever the
            // routine had set before the throw.
            void update_statuslabel(TextControl s = null)
            {
                try
                {
                    var email = _accountbox.Text;
                    _statuslabel.Text = email;
                    // Once the account is verified, OK stays disabled whatever is typed; otherwise
                    // it needs a non-empty e-mail and a PIN accepted by WF.IsValidInput. Example:
                    // unverified, e-mail filled, PIN rejected gives false.
                    _okbutton.Enabled = (BelviVo.QvxApp.AccountManager.AccountInfo().Verified ? false : !string.IsNullOrEmpty(email)) && WF.IsValidInput(_pinbox.Text);
                    // The label ends with an empty text for a verified account or the first
                    // verification hint otherwise, replacing the e-mail written two lines above.
                    _statuslabel.Text = (BelviVo.QvxApp.AccountManager.AccountInfo().Verified) ? "" : AppResources.AccountVerifyHint1;
                }
                catch (Exception)
                {
                }
            }

            // Handed to ProgressRing below; a true value changes nothing, and a false value reruns
            // update_statuslabel so the OK state is refreshed.
            void set_busy(bool busy)
            {
                if (busy)
                    return;

                update_statuslabel();
            }

            _accountbox.TextChanged += (s, e) => update_statuslabel();
            _pinbox.TextChanged += (s, e) => update_statuslabel();

            _okbutton.Click += async (s, e) =>
            {
                try
                {
                    _okbutton.ReportProgress("", LanraVia.eReportStatus.Busy, 0);

                    // Each tuple holds the PIN first and the e-mail second, and ApplySubAccounts
                    // receives a one-element list in that order.
                    var _accounts = new List<Tuple<string, string>>() { new Tuple<string, string>(_pinbox.Text, _accountbox.Text) };
                    string result = await BelviVo.QvxApp.AccountManager.ApplySubAccounts(_accounts);

                    // Account info is reloaded before the result is shown; the status label then
                    // shows the string returned by ApplySubAccounts.
                    UpdateAccountInfo();
                    _okbutton.ReportProgress("", LanraVia.eReportStatus.ClearStatus, 0);
                    _statuslabel.Text = result;
                }
                catch (Exception ex)
                {
                    // Failures are logged and shown on the button as an unknown-error status,
                    // while the status label keeps its previous text.
                    Helper.log(ex);
                    _okbutton.ReportProgress(AppResources.MAT_Unkown_Error, LanraVia.eReportStatus.Error, 0);
                }
            };

            _cancelbutton.Click += (s, e) =>
            {
                // Cancel passes null to SubAccountUpdateNeeded; nothing typed in the boxes is sent
                // to the account manager.
                SubAccountUpdateNeeded(null);
            };
            // Two pixels on Mac and zero elsewhere are added to the outer left and right margins
            // of the header, text, input and button rows, widening the gap to the dialog edge only
            // on Mac.
            var shadow_hack_shift = Platform.IsMac ? 2 : 0;
            var d = new Dialog<bool>
            {
                AutoSize = true,
                Title = AppResources.Share_Bright
            };

            // One column: a 30-pixel header with the progress ring and headline, two hint lines,
            // labels above the e-mail and PIN boxes, the status label that takes spare height,
            // then the OK and Cancel buttons.
            var dlgpage = new TableLayout(new TableRow
            {
                Cells =
                    {
                        new TableLayout(new TableRow
                        {
                            Cells =
                            {
                                new TableLayout(new TableRow
                                {
                                    Cells = {
                                        new TableLayout(new TableCell(){ ProgressRing(set_busy) } ){Width = 28, Margin = new Padding(0,0) },
                                        new TableLayout(new TableRow
                                        {
                                            Cells =
                                            {
                                                new TableLayout(new TableCell(new Label(){ Text = AppResources.AccountVerifyHintHeadline}){} ){  Margin = new Padding(0+ shadow_hack_shift ,0,shadow_hack_shift,0) },
                                            },
                                        })
                                    }
                                }) { Spacing = new Size(0, 0), BackgroundColor = AppColors.MailHeadBackground, Size = new Size(-1, 30), Margin = new Padding (shadow_hack_shift,0)  },
                            }
                        })
                        { Spacing = new Size(0, 0), Width = 330, Size = new Size(-1, 30) },
                        new TableLayout( new TableRow
                        {
                            Cells =
                            {
                                new TableLayout(new TableCell(new Label(){ Text = AppResources.AccountVerifyHint3}){}){ Width = 300,Margin = new Padding(2 ,0,2,0)}
                            }
                        },new TableRow
                        {
                            Cells =
                            {
                                new TableLayout(new TableCell(new Label(){ Text = AppResources.AccountVerifyHint2}){}){ Width = 300, Margin = new Padding(2 ,0,2+ shadow_hack_shift ,0)},
                            }
                        }
                        ){Spacing = new Size(0, 0), Size = new Size(-1, 70),Margin = new Padding (0,0,0,shadow_hack_shift) },
                        new TableLayout(new TableRow
                        {
                            Cells =
                            {
                                new TableLayout(new TableCell(new Label(){ Text = AppResources.AccountVerifyEmail}){}){ Width = 150, Margin = new Padding(2+ shadow_hack_shift ,0,2,0) },
                                new TableLayout(new TableCell(new Label(){ Text = AppResources.AccountPin}){}){ Width = 150, Margin = new Padding(2 ,0,2+ shadow_hack_shift ,0)   }
                            }
                        },
                        new TableRow
                        {
                            ScaleHeight = false,
                            Cells =
                            {
                                new TableLayout(new TableCell(_accountbox){}){ Width = 100, Margin = new Padding(2 + shadow_hack_shift ,0,2,0)} ,
                                new TableLayout(new TableCell(_pinbox){}){ Width = 100, Margin = new Padding(2 ,0,2  + shadow_hack_shift,0)}
                            }
                        },
                        new TableRow
                        {
                            ScaleHeight = true,
                            Cells =
                            {
                                new TableLayout(new TableCell(_statuslabel){}){ Width = 300,Height = 60,Margin = new Padding(2 + shadow_hack_shift,0,2,0)},
                            }
                        },

                        new TableRow
                        {
                            ScaleHeight = false,
                            Cells =
                            {
                                new TableLayout(new TableCell(_okbutton){}){ Width = 100,Height = 30, BackgroundColor = Colors.LightGrey, Enabled = true,Margin = new Padding(2 + shadow_hack_shift,0,2,0)} ,
                                new TableLayout(new TableCell(_cancelbutton){}){ Width = 100,Height = 30, BackgroundColor = Colors.LightGrey, Enabled = true,Margin = new Padding(2,0,2 + shadow_hack_shift ,0)}
                            }
                        }),
                    }
            })
            {
                Width = 330,
                Height = 180,
                Spacing = new Size(0, 0),
                BackgroundColor = AppColors.EditBackground,
            };


            // The page is wrapped in one cell whose Paint draws the dialog frame over the page's
            // rectangle; the outer height adds 60 to the page height, so the 180 set above becomes
            // 240.
            d.Content = new TableLayout(new TableCell(dlgpage) { Paint = (g, c, r) => (new DialogPaint_QvX("", true)).Paint(g, d, new Rectangle { Location = new Point(c, r), Size = dlgpage.Size }) })
            { Height = dlgpage.Height + 60 };

            // Local30_AccountPage supplies the buttons the dialog uses for Enter and Escape, and
            // its two setup calls attach its own handling to the OK and Cancel buttons built here.
            var page = new Local30_AccountPage();
            d.DefaultButton = page.CloseOK;
            d.AbortButton = page.CloseCancel;

            page.SetupOkButton(_okbutton);
            page.SetupCancelButton(_cancelbutton);
            // ShowModalAsync opens the dialog without blocking, so this method returns while the dialog
            // stays open and all later work happens in the event handlers.
            d.ShowModalAsync();
        }
    }
}
