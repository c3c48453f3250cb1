/*
 * Builds a lazily created style tab for the marks selected in a details view. The tab holds a
 * symbol picker (only when the datatype carries symbols), a size stepper, colour, label and
 * dots/arrows sub-controls, and buttons to apply or store the default style. Refresh copies the
 * selection's values into these controls, and SaveChanges writes them back onto every selected
 * mark before handing the ref change flag to the sub-controls. Every edit goes through
 * OnValueChanged. That method either stores the default style at once or asks the details control
 * to update. SetDefaultStyleType must run before the content is built, because the button
 * visibility reads _isDefaults at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer
{
    public partial class StyleControl : LazyTabPage, IDetails
    {
        #region Variables

        private DetailsControl _details;
        /// <summary>
        /// A new empty list is returned on every get, so this tab adds no toolbar commands.
        /// </summary>
        List<Command> IDetails.ToolbarCommands { get { return new List<Command>(); } }

        private LabelNumericStepper _size1;
        private SymbolPicker _symbolPicker;
        private LabelStyleControl _labelStyleControl;
        private DotsArrowsStyleControl _dotsArrowsStyleControl;
        private ColorsControl _colorsControl;
        /// <summary>
        /// This is true for text, unknown, or a node line whose first mark is not a surface entity.
        /// In that case no symbol picker exists and _size1 serves as the line width.
        /// </summary>
        private bool _dontHasSymbols;
        /// <summary>
        /// Only SetDefaultStyleType sets this. It makes edits save straight into the default style
        /// and hides both default buttons.
        /// </summary>
        internal bool _isDefaults;
        private Button btnApplyDefault;
        private Button btnSetDefault;


        private DefaultStyles.StyleTypes _defaultStyletyp;
        #endregion

        public StyleControl(DetailsControl details)
        {
            _details = details;
            Text = AppResources.Style;
            // The controls are built on the first lazy load, not here.
            CreateContentFunc = CreateContent;
        }

        /// <summary>
        /// initialisation
        /// </summary>
        private Control CreateContent()
        {
            int elementwidth = 90;
            var tableLayout = new TableLayout
            {
                Spacing = new Size(3, 3),
            };
            System.Action onChanged = OnControlChanged;

            // Because && binds tighter than ||, the surface check applies only to the tNodeLine
            // case.
            _dontHasSymbols = this._details._selection.Datatype == EnumsConsts.eDatatypes.tText ||
                              this._details._selection.Datatype == EnumsConsts.eDatatypes.Unknown ||
                              this._details._selection.Datatype == EnumsConsts.eDatatypes.tNodeLine && (this._details._selection.MarkFirstItem as DrawingEntity).EntityType != DrawingEntityType.Surface;

            if (!_dontHasSymbols)
            {
                _symbolPicker = new SymbolPicker(elementwidth, 24);
                _symbolPicker.OnNewValue += OnValueChanged;
                // This branch differs from the line-width branch only in its label and its numeric
                // bounds.
                _size1 = new LabelNumericStepper(AppResources.ParameterSymbolSize + StringResources.aJl2(35676), 100, 10, 500,
                    10, elementwidth, 0, "", 0, null);
                _size1.OnNewValue += OnValueChanged;
                tableLayout.Rows.Add(_symbolPicker);
            }
            else
            {
                _size1 = new LabelNumericStepper(AppResources.ParameterLineWidth + StringResources.aJl2(35676), 100, 0, 2000,
                    10, elementwidth, 0, "", 0, null);
                _size1.OnNewValue += OnValueChanged;
            }
            {
                // Visibility is fixed from _isDefaults when the content is created.
                btnSetDefault = new SyncButton() { Text = AppResources.MarksSetAsDefault, Visible = !_isDefaults };
                btnSetDefault.Click += OnSetDefaultClick;
            }
            {
                btnApplyDefault = new SyncButton() { Text = AppResources.StyleApplyDefault, Visible = !_isDefaults };
                btnApplyDefault.Click += OnApplyDefaultClick;
            }
            _labelStyleControl = new LabelStyleControl(_details, onChanged);
            _dotsArrowsStyleControl = new DotsArrowsStyleControl(_details, onChanged);
            _colorsControl = new ColorsControl(_details, onChanged);

            tableLayout.Rows.Add(_size1);
            tableLayout.Rows.Add(_colorsControl.Control);
            tableLayout.Rows.Add(_labelStyleControl.Control);
            // Text and unknown datatypes are the only ones that get the dots/arrows row.
            if (this._details._selection.Datatype == EnumsConsts.eDatatypes.tText ||
                this._details._selection.Datatype == EnumsConsts.eDatatypes.Unknown)
            {
                tableLayout.Rows.Add(_dotsArrowsStyleControl.Control);
            }
            tableLayout.Rows.Add(new Label());
            tableLayout.Rows.Add(StandardLayouts.CreateSingleStack(btnApplyDefault));
            tableLayout.Rows.Add(StandardLayouts.CreateSingleStack(btnSetDefault));
            tableLayout.Rows.Add(null);  // compensating middle empty space
            return tableLayout;
        }

        private void OnControlChanged()
        {
            OnValueChanged(null);
        }

        /// <summary>
        /// GUI gets updated since 'refresh()' is getting called within several functions
        /// </summary>
        internal override void LazyLoad()
        {
            base.LazyLoad();
            Refresh();
        }
        /// <summary>
        /// updates the values from the selection into the GUI element
        /// </summary>
        public void Refresh()
        {
            // Before the content exists the controls are null, so nothing is read.
            if (NeedLazyLoad)
                return;
            // SetDefaultStyle(false) is called on every selected mark before its values are read.
            _details._selection.ForEach(s =>
            {
                (s.Mark as IMarkStyle).SetDefaultStyle(false);
            });
            Refresh(_details._selection);
        }
        /// <summary>
        /// updates the values from the selection into the GUI element
        /// </summary>
        /// <param name="s"></param>
        private void Refresh(Selection s)
        {
            List<double> sizes;
            {
                // Distinct values let the controls tell agreement from mixed input. For example,
                // sizes 100 and 100 give [100], while 100 and 200 give two entries.
                var symbols = s.Select(m => (m.Mark as IMarkStyle).Symbol).Distinct().ToList();
                // The null-conditional covers datatypes that have no symbol picker.
                _symbolPicker?.SetValueFromList(symbols);
                sizes = s.Select<IMarkEx, double>(m => (m.Mark as IMarkStyle).Size1).Distinct().ToList();
            }
            _size1.SetFromValues(sizes);
            _colorsControl.RefreshFromSelection(s);
            _labelStyleControl.LoadSelectionState(s);
            _dotsArrowsStyleControl.ApplySelection(s);
            // Setting the default needs a single mark, because SaveAsDefault stores MarkFirstItem.
            btnSetDefault.Enabled = s.IsSingle;
        }

        /// <summary>
        /// take over setting from GUI to selection
        /// </summary>
        /// <param name="s"></param>
        public void SaveChanges(ref WhatsChanging s)
        {
            // An editor for defaults writes even when its lazy state says otherwise.
            if (!_isDefaults && NeedLazyLoad)
                return;
            for (int n = 0; n < _details._selection.Count; n++)
            {
                var mark = _details._selection[n].Mark as IMarkStyle;
                // Fields without a value leave each mark's own value alone. The int cast
                // truncates, so 150.7 becomes 150.
                if (_size1.HasValue)
                    mark.Size1 = (int)_size1.Value;
                if (_symbolPicker != null)
                    if (_symbolPicker.HasValue)
                        mark.Symbol = (string)_symbolPicker.Value;
            }
            // The sub-controls record what changed through the shared ref WhatsChanging.
            _colorsControl.ApplyColorsToSelection(ref s);
            _labelStyleControl.ApplyChanges(ref s);
            _dotsArrowsStyleControl.WriteFlags(ref s);
        }
        #region buttons default

        /// <summary>
        /// Builds a standalone editor for one default style type around a single temporary mark
        /// that is wrapped in its own selection and DetailsControl.
        /// </summary>
        public static Control CreateStyleControl(DefaultStyles.StyleTypes s)
        {
            var mark = (IMark)DefaultStyles.CreateMark(s);
            if (mark == null)
            {
                // If no mark can be made for the type, a plain label is shown instead of an
                // editor.
                return new Label() { Text = StringResources.aJl2(37904) };
            }

            var selection = new LanraVia.Db.Selection(LanraVia.Db.DbHelper.NewMarkEx(mark, null, null, null));

            StyleControl styleControl = new StyleControl(new DetailsControl(selection));
            // This must come before LazyLoad, so that _isDefaults already hides the buttons when
            // the content is built.
            styleControl.SetDefaultStyleType(s);

            styleControl.LazyLoad();
            return styleControl.Content;
        }

        internal void SetDefaultStyleType(DefaultStyles.StyleTypes s)
        {
            _defaultStyletyp = s;
            _isDefaults = true;
        }

        private void OnApplyDefaultClick(object sender, System.EventArgs e)
        {
            // The defaults are applied to a clone, so the controls show the default values while
            // the selected mark itself stays untouched here.
            var mark = (IMark)_details._selection.MarkFirstItem.Clone;
            LanraVia.Db.Style.DefaultStyles.ApplyDefaultStyle(mark);
            Selection s = new Selection(DbHelper.NewMarkEx(mark, null, null, null));
            this.Refresh(s);
            _details.UpdateFromSelection(true, true);
        }

        private void OnSetDefaultClick(object sender, System.EventArgs e)
        {
            // The button's own text is used as the confirmation question.
            if (Helper.AskYesNo(btnSetDefault.Text, null, MessageBoxDefaultButton.Yes))
            {
                this.SaveAsDefault();
            }
        }

        private void SaveAsDefault()
        {
            WhatsChanging s = WhatsChanging.Unknown;
            // SaveChanges first copies the control values into the selected marks, so the first
            // mark carries the current settings when it is stored as the default.
            this.SaveChanges(ref s);

            DefaultStyles.ChangeDefaultStyle(this._defaultStyletyp, _details._selection.MarkFirstItem);
        }
        #endregion

        /// <summary>
        ///  stores the values as default style or updates the details view
        /// </summary>
        private void OnValueChanged(Control sender)
        {
            // OnControlChanged passes null as the sender, which this method does not use.
            if(_isDefaults)
                SaveAsDefault();
            else
                _details.UpdateFromSelection(true, true);
        }
    }
}
