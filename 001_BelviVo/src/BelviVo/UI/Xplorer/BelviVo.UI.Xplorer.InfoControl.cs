/*
 * Builds the Info tab for the current Xplorer selection, with a details panel chosen by the
 * selection's type, a comment editor and an Html checkbox. Refresh collects the distinct Info
 * strings of the selected marks. It shows them in a WebView when there is exactly one, it is HTML
 * and the box is ticked, and otherwise in the text box. SaveChanges lets the details panel save
 * first, then copies the text box into each mark's Info. The checkbox Tag is a flag: it starts
 * non-null so the first Refresh sets the box from the data without triggering the change handler.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// Wrapper for more info controls
    /// </summary>
    public class InfoControl : LazyTabPage, IDetails
    {
        private LabelTextbox _txtInfo;
        private Label lblComment;

        private bool _isHtml;
        private CheckBox _htmlCommand;

        private Panel _info;

        /// <summary>
        /// Depends on Xplorer selection
        /// </summary>
        private IDetails _moreInfo;

        private DetailsControl _details;
        public InfoControl(DetailsControl details)
        {

            _details = details;

            Selection sel = _details._selection;

            // Editing is allowed only for writable selections or new basic database marks, and
            // never for databases, connections, folders or cloud, FTP or file items.
            bool isWritable = (sel.IsWritable || sel.IsBasicDatabaseMarkNew)
                && !(sel.IsDbs || sel.IsConnection || sel.IsFolders || sel.IsCloudOrFtpOrFile);

            _txtInfo = new LabelTextbox("", "", 0, 0, true, isWritable, "");
      
            // If the selected text is a web URL, it is wrapped as an HTML link and the whole text
            // is converted to HTML unless it already is. In every case the details control then
            // updates from the selection.
            _txtInfo.OnNewValue += (c) => 
            {
                var selby = _txtInfo.SelectedText;
                if (selby.IsWebUrl())
                {
                    selby = HelperX.HtmlLink(selby, null, false);
                    _txtInfo.SelectedText = selby;

                    if (!_txtInfo.Text.IsHtml())
                    {
                        _txtInfo.Text = _txtInfo.Text.ToHtml(false);
                        _isHtml = true;
                    }
                }

                _details.UpdateFromSelection(true, false);
            };


            lblComment = new Eto.Forms.Label() { Text = AppResources.Comment};

            // A non-null Tag means the box has not yet been set by Refresh; see the handler below
            // and Refresh.
            _htmlCommand = new CheckBox() { Text = "Html", ToolTip = Res.Get(40137), Tag=1, };
         
            _htmlCommand.CheckedChanged += (sender, e) =>
            {
                // Skips the change that Refresh makes itself while the Tag is still set.
                if (_htmlCommand.Tag != null)
                    return;

                // Ticking the box saves the edited text first, so the WebView shows the current
                // value.
                if (_htmlCommand.Checked == true)
                {
                    var saveChanges = WhatsChanging.Info;
                    SaveChanges(ref saveChanges);
                }

                Refresh();
            };

          
            _info = new Eto.Forms.Panel();

            // The first matching case wins: a mark's own details function, then drawing entities,
            // points, non-cloud databases, folders, connections, and otherwise an empty panel.
            if (
                sel.MarkExFirstItem is IMarkWithPointsEx m && m.MoreData != null &&
                m.MoreData.DetailsMoreDataFunc != null
                )
            {
                _moreInfo = (IDetails)m.MoreData.DetailsMoreDataFunc(_details);
            }
            else
            if (sel.IsDrawingEntities)
            {
                _moreInfo = new MoreInfoDrawingEntities(_details);
            }
            else
            if (sel.IsMarkpoints)
            {
                _moreInfo = new MoreInfoPoint(_details);
            }
            else
            if (sel.IsDbs && !sel.IsCloudOrFtpOrFile)
            {
                _moreInfo = new MoreInfoDb(_details);
            }
            else
            if (sel.IsFolders)
            {
                _moreInfo = new MoreInfoFolders(_details);
            }
            else
            if (sel.IsConnection)
            {
                _moreInfo = new MoreInfoConnection(_details);
            }
            else
            {
                _moreInfo = new MoreInfoNone();
            }

            var s = StandardLayouts.CreateVerticalStack( _moreInfo, lblComment, new Eto.Forms.StackLayoutItem(_info, HorizontalAlignment.Stretch, true), _htmlCommand );

           
            this.Text = AppResources.Info;

            this.Content = s;
            
        }

        /// <summary>
        /// WebView for html is created on demand
        /// </summary>
        private WebView InfoWebView
        {
            get {
                // Created once and reused; requests for a new window are cancelled and the URI is
                // opened through Helper.OpenUrl.
                if (_webView == null)
                {
                    _webView = new WebView();
                    _webView.OpenNewWindow += (s, e) =>
                    {
                        e.Cancel = true;
                        Helper.OpenUrl(e.Uri.AbsoluteUri);
                    };
                }
                return _webView;
            }
        }

        List<Eto.Forms.Command> IDetails.ToolbarCommands { get {
                List<Eto.Forms.Command> commands = new List<Eto.Forms.Command>();
                commands.AddRange(_moreInfo.ToolbarCommands);
                return commands;
                } }

        public void Refresh()
        {
            // Clearing the flag stops TabSelected from refreshing again until something sets it.
            NeedRefresh = false;
        
            _moreInfo.Refresh();

            // For three marks with the same Info this gives one entry. For two different values it
            // gives two, so _isHtml is false and the text box receives both values.
            List<string> infos = _details._selection.Select(m=>m.Mark.Info).Distinct().ToList();
            _isHtml = infos.Count == 1 && infos[0].IsHtml();


            if (_htmlCommand.Tag != null)
            {
                _htmlCommand.Checked = new bool?(_isHtml);
                _htmlCommand.Tag = null;
            }

            // The HTML view is used only when there is a single distinct value, it is HTML and the
            // box is ticked; infos[0] is that value.
            if (_isHtml && _htmlCommand.Checked.Value)
            {
                _info.Content = InfoWebView;
                InfoWebView.LoadHtml(infos[0], null);
                return;
            }

            _info.Content = _txtInfo;
            _txtInfo.SetTextFromValues(infos);
        }

        public void SaveChanges(ref WhatsChanging  whatsChanging)
        {
            _moreInfo.SaveChanges(ref whatsChanging);

            for (int p = 0; p < _details._selection.Count; p++)
            {
                // While the HTML view is active, the text box is not written back, so the stored
                // HTML stays unchanged.
                if (_isHtml)
                {
                    bool? yesNo = _htmlCommand.Checked;
                    if (yesNo.Value)
                        continue;
                }

                // When the box has a value, every selected mark receives the same text.
                if (_txtInfo.HasValue)
                {
                    _details._selection[p].Mark.Info = _txtInfo.Text;
                }
            }
        }
        private WebView _webView;

        internal override void TabSelected()
        {
            base.TabSelected();

            // A refresh that was put off is carried out only when the tab becomes visible.
            if (this.NeedRefresh)
            {
                Refresh();
            }
        }
    }
}
