/*
 * Builds the search panel: pickers for what, where, filter, two categories and a radius, plus a
 * search box and button, and converts between these controls and a SearchParameter. Changing
 * "what" rebuilds the where and filter options. Changing "where" fills the category pickers from
 * the matching online portal. Changing the filter shows or hides the radius. The Parameter getter
 * reads the controls back into a new or preset parameter, and its setter pushes a parameter into
 * them. An optional history combo mirrors the saved search history in the settings.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Portal;
using LanraVia.Search;
using BelviVo.Settings;
using BelviVo.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using static LanraVia.Search.SearchParameter;
using Eto.Drawing;
using BelviVo.UI.Icons;
using Imaging;

namespace BelviVo.Search
{
    public class SearchParameterControl
    {
        public Control UiControl { get; private set; }

        /// <summary>
        /// Its selection decides which where and filter options are offered (see OnWhatChanged) and
        /// whether the getter returns a smart-search preset.
        /// </summary>
        OptionPicker<eWhat> _pickWhat;
        OptionPicker<eWhere> _pickWhere;
        FlagsPicker<eFilter> _pickFilter;
        /// <summary>
        /// Filled from the portal behind the selected "where"; hidden and emptied when there is no
        /// portal.
        /// </summary>
        OptionPicker<Category> _pickCategorie;
        OptionPicker<Category> _pickCategorie2;
        ExpanderEx _expander;
        /// <summary>
        /// Holds the radius in kilometres; Parameter converts it to and from RadiusMeter.
        /// </summary>
        LabelNumericStepper _radius;

        internal TextBox _searchterm;
        internal Button _searchButton;
        Control _extraButton;

        /// <summary>
        /// The parameter given at construction; its WherePickerOptionsVisible and
        /// FilterPickerOptionsVisible flags cap the visibility set later in OnWhatChanged.
        /// </summary>
        SearchParameter _defaultvalues;

        ComboBox _combo;

        /// <summary>
        /// The pickers of the search, set to the given parameter, with an extra button (a help
        /// link, say) beside the search button.
        /// </summary>
        public SearchParameterControl(SearchParameter value, Control extraButton)
        {
            _extraButton = extraButton;
            LayoutControl(value);
        }

        public void ClearSearchTerm()
        {
            _searchterm.Text = "";
        }

        public SearchParameter Parameter
        {
            get
            {
                // Checks run in order: the two smart-search choices win over the filter, and the
                // DeletedItems filter wins over a normal parameter built from every picker.
                SearchParameter ret;

                if (_pickWhat.SelectedItem == eWhat.PlacesSmartSearch)
                {
                    ret = SearchParameter.PlacesSmartSearch;
                }
                else if (_pickWhat.SelectedItem == eWhat.SmartSearch)
                {
                    ret = SearchParameter.MyDataSmartSearch;
                }
                else if (_pickFilter.Value == eFilter.DeletedItems)
                {
                    ret = SearchParameter.DeletedItems;
                    // The deleted-items preset keeps only the chosen "what"; where, categories and
                    // radius are not copied.
                    ret.What = _pickWhat.SelectedItem;
                }
                else
                {
                    ret = new SearchParameter
                    {
                        What = _pickWhat.SelectedItem
                    };

                    ret.Where = _pickWhere.SelectedItem;

                    ret.Filter = _pickFilter.Value;
                    ret.Category = _pickCategorie.SelectedItem;
                    ret.Category2 = _pickCategorie2.SelectedItem;

                    // Kilometres to whole metres, truncated: 2.5 gives 2500, and 0.0015 gives 1.
                    ret.RadiusMeter = (int)(_radius.Value * 1000);
                }

                ret.TextToSearch = _searchterm.Text;

                if (ret.SecondTry != null)
                {
                    // A follow-up search, when present, gets the same text as the main one.
                    ret.SecondTry.TextToSearch = ret.TextToSearch;
                }

                return ret;
            }
            set
            {
                // A parameter with no "what" set falls back to the places smart search.
                if (value.What == default(eWhat))
                    value.What = eWhat.PlacesSmartSearch;

                _pickWhat.TrySelectItem(value.What);
                _pickWhere.TrySelectItem(value.Where);
                _pickFilter.Value = value.Filter;

                _pickCategorie.TrySelectItem(value.Category);
                _pickCategorie2.TrySelectItem(value.Category2);

                _searchterm.Text = value.TextToSearch;

                // Metres to kilometres, rounded to three decimals: 1234 gives 1.234.
                _radius.Value = Math.Round(value.RadiusMeter / 1000f, 3);

                // These run after every picker is set, because the header text and radius state
                // are computed from the current selections.
                UpdateExpanderHeader();
                UpdateRadiusState();
            }
        }

        private void LayoutControl(SearchParameter value)
        {
            // Kept so later option rebuilds still respect the visibility flags the caller asked
            // for.
            _defaultvalues = value;

            _pickWhat = new OptionPicker<SearchParameter.eWhat>(LanraVia.Localization.AppResources.FindWhat, 50, 130, 0) { Values = value.WhatPickerOptions, Visible = value.WhatPickerOptionsVisible };
            _pickWhat.Padding = new Padding(3);
            _pickWhat.OnNewValue += OnWhatChanged;

            _pickWhere = new OptionPicker<SearchParameter.eWhere>(LanraVia.Localization.AppResources.FindWhere, 50, 130, 0) { Values = value.WherePickerOptions };
            _pickWhere.Visible = value.WherePickerOptionsVisible;
            _pickWhere.Padding = new Padding(3);
            _pickWhere.OnNewValue += OnWhereChanged;

            _pickFilter = new FlagsPicker<eFilter>(LanraVia.Localization.AppResources.FindWhat, 50, 130) { Values = value.FilterPickerOptions };
            _pickFilter.Visible = value.FilterPickerOptionsVisible;
            _pickFilter.Padding = new Padding(3);
            _pickFilter.OnNewValue += OnFilterChanged;

            _pickCategorie = new OptionPicker<Category>(LanraVia.Localization.AppResources.TextCategorie, 50, 130, 0);
            _pickCategorie.Visible = false;
            _pickCategorie.Padding = new Padding(3);
            _pickCategorie.OnNewValue += OnCategoryChanged;

            _pickCategorie2 = new OptionPicker<Category>("", 50, 130, 0);
            _pickCategorie2.Visible = false;
            _pickCategorie2.Padding = new Padding(3);
            _pickCategorie2.OnNewValue += OnCategory2Changed;

            _searchterm = new Eto.Forms.TextBox() { Width = 180, Visible = value.TextToSearchVisible };

            _searchButton = new SyncButton()
            {
                Style = "secondary",
                ToolTip = LanraVia.Localization.AppResources.TextSearch,
                Image = IconFactory.GetToolbarBitmap("magnify", 0, 2),
                Size = EtoHelper.ButtomImageSize,
            };

            _searchterm.Focus();
            _searchterm.KeyUp += OnSearchTermKeyUp;

            _radius = new LabelNumericStepper(LanraVia.Localization.AppResources.FindRadius, value.RadiusMeter / 1000f, 0, 1000, 1, 50, 50, "label", 1, null);

            // Pickers and the radius stepper must already exist here, because the Parameter setter
            // writes into all of them.
            if (value != null)
                Parameter = value;

            #region Options

            // The expander is created after Parameter is set, so _expander is still null during
            // that call and UpdateExpanderHeader does nothing.
            ExpanderEx expander = new ExpanderEx(LanraVia.Localization.AppResources.FindOptions, false, true);
            expander.Header = new Label() { Text = LanraVia.Localization.AppResources.FindOptions };

            // Only the filter picker is given the expanding slot in the vertical stack.
            expander.Content = StandardLayouts.CreateVerticalStack(new Padding(0), 0, _pickWhat, _pickWhere, _pickCategorie, _pickCategorie2, new StackLayoutItem(_pickFilter, true), _radius);

            _expander = expander;

            #endregion

            Eto.Forms.TableLayout tl = new TableLayout();
            tl.Spacing = new Eto.Drawing.Size(3, 3);
            tl.Padding = new Padding(6, 6, 0, 0);

            tl.Rows.Add(expander);
            tl.Rows.Add(StandardLayouts.CreateHorizontalStack(new Padding(0), StandardLayouts.CreateExpandedStackItem(_searchterm), _searchButton, _extraButton, Colors.Yellow));

            UiControl = tl;
        }

        void OnSearchTermKeyUp(object sender, KeyEventArgs e)
        {
            // Enter always starts a search. With AutoStartSearchCharacters set to 3, typing "abc"
            // starts one on the third key, and every later key press starts another while the text
            // stays at least that long. A setting of 0 turns this off.
            if (e.Key == Keys.Enter)
            {
                _searchButton.PerformClick();
            }
            else if (QvxApp.Settings.Search.AutoStartSearchCharacters > 0)
            {
                if (_searchterm.Text.Length >= QvxApp.Settings.Search.AutoStartSearchCharacters)
                {
                    _searchButton.PerformClick();
                }
            }
        }

        void UpdateRadiusState()
        {
            // Available means the filter picker offers FastLoad or Routes; active means one of
            // them is ticked.
            bool available = _pickFilter.Values.Contains(eFilter.FastLoad) || _pickFilter.Values.Contains(eFilter.Routes);
            bool active = _pickFilter.Value.HasFlag(eFilter.Routes) || _pickFilter.Value.HasFlag(eFilter.FastLoad);

            _radius.Enabled = active;
            // The stepper is shown only when the option is offered and ticked. It is enabled
            // whenever one is ticked, even if it stays hidden.
            _radius.Visible = available & active;
        }

        void OnFilterChanged(eFilter ofilter)
        {
            UpdateRadiusState();
        }

        void UpdateExpanderHeader()
        {
            // Collapsed, the header adds a summary of the what/where choice from FindHint.
            // Expanded, it shows only the plain title.
            if (_expander != null)
                ((Label)_expander.Header).Text = _expander.Expanded ? LanraVia.Localization.AppResources.FindOptions : string.Concat(LanraVia.Localization.AppResources.FindOptions, " [", FindHint());
        }

        void OnCategoryChanged(Category ocato)
        {
            _pickCategorie.ToolTip = ocato?.Hint;
        }

        void OnCategory2Changed(Category ocato)
        {
            _pickCategorie2.ToolTip = ocato != null ? ocato.Hint : null;
        }

        string FindHint()
        {
            string hint;
            eWhat eWhat;
            // With "Everywhere" selected, the hint is just the name of the "what" value. Otherwise
            // both names go into the localized FindHintWhatWhere format.
            if (_pickWhere.SelectedItem == eWhere.Everywhere)
                return _pickWhat.SelectedItem.ToString();

            string textCategorie = LanraVia.Localization.AppResources.FindHintWhatWhere;
            eWhat = _pickWhat.SelectedItem;
            hint = string.Format(textCategorie, eWhat.ToString(), _pickWhere.SelectedItem.ToString());

            return hint;
        }

        void OnWhatChanged(eWhat ewhat)
        {
            // While the filter list starts with DeletedItems, the where and filter options are
            // left unchanged and only the placeholder text is updated.
            if (_pickFilter.Values.FirstOrDefault() != eFilter.DeletedItems)
            {
                var eisWhere = _pickWhere.SelectedItem;

                // Labels are cleared before the new values are assigned, so labels from the
                // previous list are not paired with the new options.
                _pickWhere.ValueLabels = null;
                _pickWhere.Values = GetWhere(ewhat);
                // The earlier "where" is kept if the new options still contain it; otherwise the
                // first option, or the default value when the list is empty.
                _pickWhere.SelectedItem = _pickWhere.Values.Contains(eisWhere) ? eisWhere : _pickWhere.Values.FirstOrDefault();
                _pickWhere.Visible = _defaultvalues.WherePickerOptionsVisible && (_pickWhere.Values.Count > 0);

                _pickFilter.Values = GetFilter(ewhat);
                _pickFilter.Visible = _defaultvalues.FilterPickerOptionsVisible && (_pickFilter.Values.Count > 0);
                // The filter options were just replaced, so the radius visibility has to be worked
                // out again.
                UpdateRadiusState();
            }

            _searchterm.PlaceholderText = FindHint();
        }

        void OnWhereChanged(eWhere ewhere)
        {
            // A null portal means the selected "where" has no categories to offer.
            IOnlinePortal opa = GetIOnlinePortal(ewhere);
            if (opa == null)
            {
                _pickCategorie.Visible = false;
                _pickCategorie.Values = new List<Category>();
                _pickCategorie2.Visible = false;
                _pickCategorie2.Values = new List<Category>();
            }
            else
            {
                var cl = opa.Categories;

                // Each category is shown by its Label, or by its Key when the label is empty. The
                // list stays index-aligned with Values.
                _pickCategorie.ValueLabels = cl.Select(x => string.IsNullOrEmpty(x.Label) ? x.Key : x.Label).ToList();
                _pickCategorie.Values = cl;
                // Selecting a new "where" always resets the category to the first entry, or null
                // when the list is empty.
                _pickCategorie.SelectedItem = cl.FirstOrDefault();
                _pickCategorie.Visible = true;

                var cl2 = opa.Categories2;
                if (cl2 == null)
                {
                    // Only the picker is hidden; its earlier values stay in place.
                    _pickCategorie2.Visible = false;
                }
                else
                {
                    _pickCategorie2.SetLabelText(opa.Label2);
                    _pickCategorie2.ValueLabels = cl2.Select(x => string.IsNullOrEmpty(x.Label) ? x.Key : x.Label).ToList();
                    _pickCategorie2.Values = cl2;
                    _pickCategorie2.SelectedItem = cl2.FirstOrDefault();
                    _pickCategorie2.Visible = true;
                }
            }

            _searchterm.PlaceholderText = FindHint();
            SetWhereLabels();
        }


        internal void SetWhereLabels()
        {
            if (_pickWhere.SelectedItem == eWhere.Projects)
            {
                // The tooltip names the current table or database held by MultiSearchControl, or a
                // fixed fallback text when none is set.
                _pickWhere.ToolTip = MultiSearchControl._currTableName ?? "@\\";
            }
            else if (_pickWhere.SelectedItem == eWhere.Databases)
            {
                _pickWhere.ToolTip = MultiSearchControl._currDbName ?? "@\\";
            }
            else
            {
                _pickWhere.ToolTip = null;
            }
        }

        public StackLayout CreateHistoryLayout()
        {
            _combo = new ComboBox { AutoComplete = true };

            _combo.ToolTip = LanraVia.Localization.AppResources.TextSearch;
            _combo.Width = 200;
            _combo.DropDownOpening += OnHistoryDropDownOpening;

            // The combo starts with the history saved in the settings, in stored order.
            foreach (var item in QvxApp.Settings.Search.SearchHistory)
                _combo.Items.Add(item);

            StackLayout sl = new StackLayout();
            sl.Padding = 0;
            sl.Spacing = 0;
            sl.Orientation = Orientation.Horizontal;
            sl.VerticalContentAlignment = VerticalAlignment.Center;

            sl.Items.Add(_combo);

            return sl;
        }

        void OnHistoryDropDownOpening(object o, EventArgs e)
        {
            // If the saved history has been emptied since the combo was filled, the stale entries
            // are removed when the list opens.
            if (QvxApp.Settings.Search.SearchHistory.Count == 0)
                _combo.Items.Clear();
        }

        void ClearHistoryText()
        {
            _combo.Text = "";
        }

        void AddToHistory(string search)
        {
            if (!string.IsNullOrEmpty(search))
            {
                // Nothing is added when any existing entry already contains the text, ignoring
                // case: with "berlin castle" stored, searching "castle" adds nothing.
                foreach (var item in _combo.Items)
                    if (item.Text.ContainsCaseInvariant(search))
                        return;

                // New entries go first, and the settings history is then rewritten from the combo,
                // so it is stored newest first.
                _combo.Items.Insert(0, new ListItem() { Text = search });

                QvxApp.Settings.Search.SearchHistory.Clear();

                foreach (var item in _combo.Items)
                    QvxApp.Settings.Search.SearchHistory.Add(item.Text);
            }
        }
    }
}
