/*
 * A lazily built details tab for viewing and editing the source settings of the map items in the
 * selection shared by a DetailsControl. CreateContent builds the controls on first use. LazyLoad
 * and Refresh then fill them with the distinct values found across the selected items. Edits fire
 * OnNewValue handlers that ask the DetailsControl to update from the selection. SaveChanges writes
 * the entered values back to every selected MapItem, using the _isLocal classification made by the
 * last Refresh.
 */
using LanraVia.Db;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Localization;
using System.IO;
using LanraVia.Geo;
using SylaNor.Maps.Source;
using System;
using System.Linq;
using System.Collections.Generic;

namespace BelviVo.UI.Xplorer
{
    public class MapInfoPage : LazyTabPage, IDetails
    {
        LabelTextbox _txtUrl;
        LabelTextbox _txtPath;
        LabelTextbox _txtFile;
        LabelTextbox _txtExtents;
		LabelNumericStepper _stepperScale;
		LabelNumericStepper _stepperMaxlevel;
        LinkButton _btnShowOnDisc;
        DetailsControl _details;
        /// <summary>
        /// Set only in Refresh and read in SaveChanges, so a save uses the classification from the
        /// most recent refresh.
        /// </summary>
        bool _isLocal;

        public MapInfoPage(DetailsControl detailsControl)
        {
            Text = AppResources.MapPageTitle;
            this._details = detailsControl;
            _isScrollable = false;
            CreateContentFunc = CreateContent;
        }

        #region UI-events
        /// <summary>
        /// ResolveMapFile works on the first selected map only. An empty id means nothing was
        /// resolved, and the out value is then shown as the warning text.
        /// </summary>
        void _btnShowOnDisc_Click(object sender, EventArgs e)
        {
            string path;
            string id = MapSourceExtensions.ResolveMapFile(_details._selection.MarkFirstItem as MapItem, out path);
            if (string.IsNullOrEmpty(id))
                Helper.ShowMessage(path, MessageBoxType.Warning);
            else
                Helper.RunProcess(id);
        }

        /// <summary>
        /// Both steppers are wired to this handler, which passes true as the second argument where
        /// t_OnNewValue passes false.
        /// </summary>
        void _stepperMaxlevel_OnNewValue(Control me)
        {
            _details.UpdateFromSelection(true, true);
        }

        void t_OnNewValue(TextControl sender)
        {
            _details.UpdateFromSelection(true, false);
        }

        void _txt_OnNewValue(TextControl sender)
        {
            _details.UpdateFromSelection(true, true);
        }

        #endregion

        #region IDetails
        /// <summary>
        /// Zusätzliche Kommandozeilen Werkzeug Funktionen für diesen Tab
        /// </summary>
        // ReSharper disable once UnusedMember.Local
        List<Command> IDetails.ToolbarCommands => new List<Command>();
        #endregion

        #region LazyLoad
        internal override void LazyLoad()
        {
            // Refresh returns at once while NeedLazyLoad is true, so the base load has to come
            // first.
            base.LazyLoad();
            Refresh();
        }

        public void Refresh()
        {
            if (NeedLazyLoad)
                return;

            // Every Mark is cast to MapItem, so a selection entry with a non-map mark throws
            // InvalidCastException here.
            bool hasInternal = _details._selection.Find(s => ((MapItem)s.Mark).IsInternalMap) != null;

            // Local means every item is an offline map and not every item is a URL folder. For an
            // empty selection both TrueForAll calls return true, so _isLocal becomes false.
            _isLocal = _details._selection.TrueForAll(m => ((MapItem)m.Mark).IsOfflineMap) &&
                       !_details._selection.TrueForAll(m => ((MapItem)m.Mark).IsUrlFolder);

            // An internal map hides the URL, folder, file, disc link and scale rows, whatever the
            // local state.
            _txtUrl.Visible = !_isLocal && !hasInternal;
            _txtPath.Visible = _isLocal && !hasInternal;
            _txtFile.Visible = _isLocal && !hasInternal;
            _btnShowOnDisc.Visible = _isLocal && !hasInternal;
            _stepperScale.Visible = !hasInternal;

            if (!hasInternal)
            {
                if (_isLocal)
                {
                    // Each item's URL is split into folder and file, and duplicates are dropped.
                    // Two files in one folder therefore pass a single folder value.
                    List<string> paths = _details._selection.Select(s => Path.GetDirectoryName(((MapItem)s.Mark).Url)).Distinct().ToList();
                    _txtPath.SetTextFromValues(paths);
                    List<string> files = _details._selection.Select(s => Path.GetFileName(((MapItem)s.Mark).Url)).Distinct().ToList();
                    _txtFile.SetTextFromValues(files);
                }
                else
                {
                    List<string> urls = _details._selection.Select(s => ((MapItem)s.Mark).Url).Distinct().ToList();
                    _txtUrl.SetTextFromValues(urls);
                }
                List<double> scales = _details._selection.Select(s => (double)((MapItem)s.Mark).Scale).Distinct().ToList();
                _stepperScale.SetFromValues(scales);
            }

            // Max zoom level and extents are filled even when an internal map is selected, since
            // those rows stay visible.
            List<double> maxLevel = _details._selection.Select(s => (double)((MapItem)s.Mark).MaxZoomLevel).Distinct().ToList();
            _stepperMaxlevel.SetFromValues(maxLevel);
            List<string> extents = _details._selection.Select(s => ((MapItem)s.Mark).Area(0).ToStringInfo).Distinct().ToList();
            _txtExtents.SetTextFromValues(extents);
        }
        #endregion

        #region Persist
        public void SaveChanges(ref WhatsChanging changes)
        {
            if (NeedLazyLoad)
                return;

            // With an internal map in the selection the URL, folder, file and scale fields are hidden.
            bool hasInternal = _details._selection.Find(s => ((MapItem)s.Mark).IsInternalMap) != null;
            // The same entered values apply to every selected item. A field without a value leaves
            // that property unchanged on each item.
            for (int i = 0; i < _details._selection.Count; i++)
            {
                MapItem map = (((Selection)_details._selection)[i]).Mark as MapItem;
                if (_isLocal && !hasInternal)
                {
                    string path = _txtPath.HasValue ? _txtPath.Text : Path.GetDirectoryName(map.Url);
                    string file = _txtFile.HasValue ? _txtFile.Text : Path.GetFileName(map.Url);
                    // A box without a value keeps each item's own part. For example, a new folder
                    // with an empty file box moves "x.mbtiles" into that folder under its old
                    // name.
                    map.Url = Path.Combine(path, file);
                }
                else if (_txtUrl.HasValue && !hasInternal)
                    map.Url = _txtUrl.Text;
                if (_stepperScale.HasValue && !hasInternal)
                    map.Scale = (int) _stepperScale.Value;
                if (_stepperMaxlevel.HasValue)
                    map.MaxZoomLevel = (int)_stepperMaxlevel.Value;
            }
        }

        #endregion
 
        #region Create-UI
        Control CreateContent()
        {
            int widthChar = 65, widthEdit = 120;

            _txtPath = new LabelTextbox(AppResources.TextDbFolder,"",widthChar,0,false);
            _txtPath.OnNewValue += t_OnNewValue;
            _txtFile = new LabelTextbox(AppResources.MenuFile,"",widthChar,0,false);
            StackLayout contentShowOnDisc = StandardLayouts.CreateHorizontalStack(_btnShowOnDisc = new LinkButton { Text = AppResources.TextShowOnDisc }, 0, new Padding(widthChar + 6, 0, 0, 0));
            _txtFile.OnNewValue += t_OnNewValue;
			_txtUrl = new LabelTextbox("URL", "",widthChar,0,false);
			_txtUrl.OnNewValue += t_OnNewValue;
			// Scale runs from 0 to 100000000 in steps of 5000.
			_stepperScale = new LabelNumericStepper(AppResources.MapScale1, 0, 0, 100000000, 5000,widthChar,widthEdit,"",0,"* 1.0E-8");
			_stepperScale.OnNewValue += _stepperMaxlevel_OnNewValue;
			// Max zoom level runs from 0 to 32 in steps of 1.
			_stepperMaxlevel = new LabelNumericStepper(Imaging.StringResources.aJl2(36694), 0, 0, 32, 1,widthChar,widthChar);
			_stepperMaxlevel.OnNewValue += _stepperMaxlevel_OnNewValue;
            _txtExtents = new LabelTextbox(AppResources.TextExtents,"",widthChar,0,false,false);
            _btnShowOnDisc.Click += _btnShowOnDisc_Click;
            
            var layout = new TableLayout();
            layout.Padding = 6;  
            layout.Spacing = new Size(3, 3);  
            layout.Rows.Add(_txtPath);
            layout.Rows.Add(_txtFile);
            layout.Rows.Add(contentShowOnDisc);
            layout.Rows.Add(_txtUrl);
			layout.Rows.Add(_stepperScale);
			layout.Rows.Add(_stepperMaxlevel);
            layout.Rows.Add(_txtExtents);
            // In an Eto TableLayout a null row scales to fill leftover height, which keeps the
            // rows above at the top.
            layout.Rows.Add(null);
            return layout;
        }
        #endregion
    }
}
