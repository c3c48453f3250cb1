/*
 * Shows and edits the style settings of the first marked map item in a tab page whose content is
 * built on demand. CreateContent builds every control once and wires its change event. Refresh
 * reads the map's VecmapSettings and Layer into those controls and shows only the ones that apply
 * to the map's kind: Qmv, Mapsforge, POI layer, Telogis, Dem or other. Each change event calls the
 * details control's UpdateFromSelection and sets one of two change flags. SaveChanges reports that
 * flag through its WhatsChanging argument and copies every control value back into the map. Both
 * Refresh and SaveChanges do nothing until the page has been lazily loaded.
 */
namespace BelviVo.UI.Xplorer
{
    public class VectorMapStyleControl : LazyTabPage, IDetails
    {
        private DetailsControl _details;
        /// <summary>
        /// Map being edited. Refresh sets it from the selection's first marked item and leaves it
        /// null for anything that is not a MapItem; SaveChanges then returns without writing
        /// anything.
        /// </summary>
        private LanraVia.Db.MapItem _map;
        /// <summary>
        /// Holds render theme names read from the map file (Qmv) or the factory's theme list
        /// (Mapsforge and POI layers). For every other map kind Refresh leaves it empty, which
        /// hides it and stops SaveChanges from overwriting the stored theme.
        /// </summary>
        private OptionPicker<string> _renderThemePicker;
        private LabelNumericStepper stepperZoomoffset;
        private LabelNumericStepper stepperZoomoffsetPois;
        private LabelNumericStepper stepperLineFactor;
        private LabelNumericStepper stepperLevel;
        private LabelNumericStepper stepperFontFactor;
        private LabelNumericStepper stepperIconFactor;
        private LabelCheckbox chkMapsforgeRenderInternalPois;
        private LabelCheckbox chkQmvRenderAreasWhenOverlay;
        private LabelSlider sliderTransparency;
        private LabelCheckboxColorpicker transparenceColorPicker;
        private Eto.Forms.GroupBox grpTransparency;
        private Eto.Forms.GroupBox grpDem;
        private OptionPicker<SylaNor.Maps.Dems.ColorShader.ShaderType> _shaderPicker;
        private CircleStepper _demSunAngle;
        private LabelSlider _demZFactor;
        /// <summary>
        /// The edit and reload buttons exist only if QmvExpertEditMode was on when the content was
        /// built. Both are created together, so the code checks only _renderThemeEdit for null
        /// before touching either.
        /// </summary>
        private StatusButtonEx _renderThemeEdit;
        private StatusButtonEx _renderThemeReload;
        /// <summary>
        /// Set by any style change that alters what is drawn. SaveChanges turns it into
        /// MAP_STYLE_GEOMTRY_CHANGED and clears it.
        /// </summary>
        private bool _geometryChanged;
        /// <summary>
        /// Set only by a layer change. It is reported as MAP_STYLE_DRAWORDER_CHANGED, but only when
        /// no geometry change is pending in the same save.
        /// </summary>
        private bool _draworderChanged;
        public VectorMapStyleControl(DetailsControl dc)
        {
            _details = dc;
            _isScrollable = false;
            // CreateContent is handed to the base class rather than called here, so every control
            // field stays null until the base class invokes it.
            this.CreateContentFunc = CreateContent;
            this.Text = LanraVia.Localization.AppResources.StylePageTitle;
        }

        private static string GetLocalizedText(int id)
        {
            return Imaging.StringResources.GetString(id);
        }

        /// <summary>
        /// Theme changes take the same path as the other generic changes: the details view is
        /// updated and the change counts as a geometry change. The reload button calls this handler
        /// directly after importing.
        /// </summary>
        private void _renderThemePicker_TValueChanged(string value)
        {
            _details.UpdateFromSelection(true, true);
            _geometryChanged = true;
        }

        /// <summary>
        /// Shared handler for nearly every control. Because the sender is ignored,
        /// _shaderPicker_TValueChanged can pass null.
        /// </summary>
        private void Generics_ValueChanged(Eto.Forms.Control sender)
        {
            _details.UpdateFromSelection(true, true);
            _geometryChanged = true;
        }

        /// <summary>
        /// Loads the current selection as soon as the deferred content exists, since Refresh
        /// returns early before that point.
        /// </summary>
        internal override void LazyLoad()
        {
            base.LazyLoad();
            Refresh();
        }

        /// <summary>
        /// Returns a new empty list on every access, so this page adds no toolbar commands.
        /// </summary>
        System.Collections.Generic.List<Eto.Forms.Command> IDetails.ToolbarCommands => new System.Collections.Generic.List<Eto.Forms.Command>();

        /// <summary>
        /// Rebuilds visibility and values from scratch on each call. It hides every type-specific
        /// control, shows the subset for the map's kind, then writes all values, including those of
        /// hidden controls. Hidden controls need current values because SaveChanges copies every
        /// control back, whatever the map kind.
        /// </summary>
        public void Refresh()
        {
            if (NeedLazyLoad) return; // dont refresh/load when not on screen

            try
            {
                _map = _details._selection.MarkFirstItem as LanraVia.Db.MapItem;

                using (System.Collections.Generic.IEnumerator<Eto.Forms.Control> enumerator = this.Controls.GetEnumerator())
                {
                    // Controls stay enabled only for a single selection. With several items
                    // marked, values still come from the first marked one but cannot be edited.
                    while (enumerator.MoveNext())
                        enumerator.Current.Enabled = _details._selection.IsSingle;
                }

                // Everything is reset to hidden first, so a control shown for the previous map's
                // kind does not stay visible for the next one.
                this.stepperZoomoffset.Visible = false;
                this.stepperZoomoffsetPois.Visible = false;
                this.stepperLineFactor.Visible = false;
                this.stepperFontFactor.Visible = false;
                this.stepperIconFactor.Visible = false;
                this.chkMapsforgeRenderInternalPois.Visible = false;
                this.chkQmvRenderAreasWhenOverlay.Visible = false;
                this.grpTransparency.Visible = false;
                this.transparenceColorPicker.Visible = false;
                if (this._renderThemeEdit != null)
                {
                    this._renderThemeEdit.Button.Visible = false;
                    this._renderThemeReload.Button.Visible = false;
                }
                this.grpDem.Visible = false;

                // With no map item the controls keep their old values and stay hidden.
                if (_map == null)
                {
                    return;
                }

                LanraVia.Pois.PoiManager.Create(this._map, (LanraVia.Qmv.RenderThemeEx)null, (string)null);
                LanraVia.Qmv.VecmapSettings vmap = (LanraVia.Qmv.VecmapSettings)this._map.Vecmapsettings;
                // Only the returned path, geom, is used; the out filename is ignored.
                string geom = SylaNor.Maps.Source.MapSourceExtensions.ResolveMapFile(this._map, out string filename);
                // The handler is detached while Values and the selection are replaced, and
                // reattached near the end. Loading a map therefore never runs
                // _renderThemePicker_TValueChanged and never marks a geometry change by itself.
                this._renderThemePicker.OnNewValue -= new OptionPicker<string>.ValueChangedDelegate(this._renderThemePicker_TValueChanged);
                // The list is cleared for every kind. Kinds without a branch that fills it end up
                // with no values and a hidden picker.
                this._renderThemePicker.Values = new System.Collections.Generic.List<string>();
                if (this._map.IsQmv)
                {
                    this._renderThemePicker.ValueLabels = null;
                    // A missing map file leaves the list empty and RenderTheme unchanged.
                    if (System.IO.File.Exists(geom))
                    {
                        using (var mapvec = new LanraVia.Qmv.VectorMap(new SQLite.SQLiteConnectionEx(geom, true, false)))
                        {
                            this._renderThemePicker.Values = mapvec.GetAllRenderThemeNames();
                        }

                        // An unset theme defaults to the first theme name in the file before it is
                        // selected, or to null if the file holds none.
                        if (string.IsNullOrEmpty(vmap.RenderTheme))
                            vmap.RenderTheme = System.Linq.Enumerable.FirstOrDefault(this._renderThemePicker.Values);
                    }
                    else
                        this._renderThemePicker.Values = new System.Collections.Generic.List<string>();

                    this._renderThemePicker.SelectItem(vmap.RenderTheme);
                    if (this._renderThemeEdit != null)
                    {
                        this._renderThemeEdit.Button.Visible = true;
                        this._renderThemeReload.Button.Visible = true;
                    }
                    this.stepperZoomoffset.Visible = true;
                    this.stepperZoomoffsetPois.Visible = true;
                    this.grpTransparency.Visible = true;
                    this.stepperLineFactor.Visible = true;
                    this.stepperFontFactor.Visible = true;
                    this.stepperIconFactor.Visible = true;
                    this.chkQmvRenderAreasWhenOverlay.Visible = true;
                }
                else if (this._map.IsMapsforgeMap)
                {
                    // Mapsforge maps and POI layers share the factory's labels, theme list and
                    // default. The stored RenderTheme is passed through ResolveThemeName before it
                    // is selected.
                    this._renderThemePicker.ValueLabels = BelviVo.Renderthemes.RenderThemeFactory.NamesRt;
                    this._renderThemePicker.Values = BelviVo.Renderthemes.RenderThemeFactory.FilesRt;
                    if (string.IsNullOrEmpty(vmap.RenderTheme))
                        vmap.RenderTheme = BelviVo.Renderthemes.RenderThemeFactory.DefaultRenderThemeName;
                    this._renderThemePicker.SelectItem(BelviVo.Renderthemes.RenderThemeFactory.ResolveThemeName(vmap.RenderTheme));

                    this.grpTransparency.Visible = true;
                    this.stepperLineFactor.Visible = true;
                    this.stepperFontFactor.Visible = true;
                    this.stepperIconFactor.Visible = true;
                    this.chkMapsforgeRenderInternalPois.Visible = true;
                }
                else if (this._map.IsPoiLayer)
                {
                    this._renderThemePicker.ValueLabels = BelviVo.Renderthemes.RenderThemeFactory.NamesRt;
                    this._renderThemePicker.Values = BelviVo.Renderthemes.RenderThemeFactory.FilesRt;
                    if (string.IsNullOrEmpty(vmap.RenderTheme))
                        vmap.RenderTheme = BelviVo.Renderthemes.RenderThemeFactory.DefaultRenderThemeName;
                    this._renderThemePicker.SelectItem(BelviVo.Renderthemes.RenderThemeFactory.ResolveThemeName(vmap.RenderTheme));

                    this.stepperZoomoffsetPois.Visible = true;
                    this.stepperIconFactor.Visible = true;
                }
                else if (this._map.IsTelogis)
                {
                    this.stepperZoomoffsetPois.Visible = true;
                    this.stepperFontFactor.Visible = true;
                }
                else if (this._map.IsDem)
                {
                    this.grpTransparency.Visible = true;
                    this.grpDem.Visible = true;
                    // DemShaderType is stored as an int and cast to the enum here; SaveChanges
                    // casts it back.
                    this._shaderPicker.SelectItem((SylaNor.Maps.Dems.ColorShader.ShaderType)vmap.DemShaderType);

                    this._demSunAngle.Value = vmap.HillShadeSunAngle;

                    // The slider holds ten times the Z factor as an int: 1.5 becomes 15, and
                    // SaveChanges divides by 10 to get 1.5 back. With the slider's 0..250 range
                    // this allows factors from 0 to 25. A value such as 1.57 is truncated to 15
                    // and saved as 1.5.
                    this._demZFactor.SetValueSilently((int)(vmap.HillShadeZFactor * 10f));
                }
                else
                {
                    this.grpTransparency.Visible = true;
                    this.transparenceColorPicker.Visible = true;
                }

                // Values are loaded for every map kind, including controls hidden above.
                this.stepperZoomoffset.SetValueSilently(vmap.ZoomOffset);
                this.stepperZoomoffsetPois.SetValueSilently(vmap.ZoomOffsetPois);
                // Transparency is a 0..1 float shown on a 0..255 slider. For example, 0.5 gives
                // (int)127.5 = 127, which SaveChanges turns into 127/255 ≈ 0.498, so a saved value
                // can differ slightly from the one loaded.
                this.sliderTransparency.SetValueSilently((int)(vmap.AreaTransparency * 255f));
                // The picker takes a list of (flag, color) pairs. Here a single pair carries the
                // replace-color flag and the color int, which SaveChanges reads back from
                // Value.Item1 and Item2.
                this.transparenceColorPicker.SetValues(new System.Collections.Generic.List<System.Tuple<bool, int>>() {
                    new System.Tuple<bool, int>(vmap.DoReplaceColorTransparent, vmap.ReplaceColorTransparent)
                });
                // The level stepper edits the map's Layer, not a VecmapSettings value.
                this.stepperLevel.SetValueSilently(this._map.Layer);
                // Factors are rounded to one decimal to match the steppers' 0.1 step, so 1.26
                // shows as 1.3.
                this.stepperLineFactor.SetValueSilently(System.Math.Round(vmap.LineFactor, 1));
                this.stepperIconFactor.SetValueSilently(System.Math.Round(vmap.IconFactor, 1));
                this.stepperFontFactor.SetValueSilently(System.Math.Round(vmap.FontFactor, 1));
                this.chkMapsforgeRenderInternalPois.SetValueSilently(vmap.RenderMapsforgeInternalPois);
                this.chkQmvRenderAreasWhenOverlay.SetValueSilently(vmap.RenderAreasWhenOverlay);
                // Reattached only after all values are set. Right after this, the picker is hidden
                // when HasValues is false, as with the empty list left for Telogis, Dem and other
                // kinds.
                this._renderThemePicker.OnNewValue += new OptionPicker<string>.ValueChangedDelegate(this._renderThemePicker_TValueChanged);

                ((Eto.Forms.Control)_renderThemePicker).Visible = this._renderThemePicker.HasValues;
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds all controls once, wires their change events and stacks them in a single-column
        /// table. Visibility is left to Refresh; the two type-specific checkboxes start hidden.
        /// </summary>
        private Eto.Forms.Control CreateContent()
        {
            // The same startim value goes to every labelled control and picker. The padding value
            // goes to the steppers, and is doubled for the transparency slider.
            int startim = 100;
            int padding = 60;

            Eto.Forms.TableLayout tableLayout1 = new Eto.Forms.TableLayout();
            tableLayout1.Spacing = new Eto.Drawing.Size(3, 3);

            this._renderThemePicker = new OptionPicker<string>(LanraVia.Localization.AppResources.TextRendertheme, startim, 0, 0);

            // The edit and reload buttons are built only in expert edit mode, and each is gated on
            // the QmvrCompiler license feature through Allowed.
            if (QvxApp.Settings.Maps.QmvExpertEditMode)
            {
                this._renderThemeEdit = new StatusButtonEx(new System.EventHandler<System.EventArgs>(this._renderThemeEdit_TClick))
                {
                    Image = BelviVo.UI.Icons.IconFactory.GetToolbarBitmap(GetLocalizedText(26232), 0, 2),
                    ToolbarGroup = "",
                    ToolTip = LanraVia.Localization.AppResources.RenderthemeExportEditTooltip,
                    Allowed = Imaging.LicenseFeature.QmvrCompiler
                };

                this._renderThemeReload = new StatusButtonEx(new System.EventHandler<System.EventArgs>(this._renderThemeReload_TClick))
                {
                    Image = BelviVo.UI.Icons.IconFactory.GetToolbarBitmap(GetLocalizedText(982), 0, 2),
                    ToolbarGroup = "",
                    ToolTip = LanraVia.Localization.AppResources.RenderthemeReloadTooltip,
                    Allowed = Imaging.LicenseFeature.QmvrCompiler
                };
            }

            string levelTooltipShort = LanraVia.Localization.AppResources.VmsPlusMinusLevelShort;
            string levelTooltipLong = LanraVia.Localization.AppResources.VmsPlusMinusLevelLong;

            // The map zoom offset ranges from −5 to 5 and the POI zoom offset from −5 to 15, both
            // in steps of 1.
            this.stepperZoomoffset = new LabelNumericStepper(GetLocalizedText(37626), 0, -5, 5, 1, startim, padding);
            this.stepperZoomoffsetPois = new LabelNumericStepper(GetLocalizedText(37666), 0, -5, 15, 1, startim, padding, levelTooltipShort);
            this.stepperZoomoffsetPois.ToolTip = levelTooltipLong;
            // Size factors run from 0.1 to 5.0 in steps of 0.1; SaveChanges casts them to float.
            this.stepperLineFactor = new LabelNumericStepper(LanraVia.Localization.AppResources.VmsFactorLineWidth + GetLocalizedText(9772), 0, 0.100, 5.0, 0.1, startim, padding);
            this.stepperFontFactor = new LabelNumericStepper(LanraVia.Localization.AppResources.VmsFactorFontsize + GetLocalizedText(9772), 0, 0.100, 5.0, 0.1, startim, padding);
            this.stepperIconFactor = new LabelNumericStepper(LanraVia.Localization.AppResources.VmsFactorPoisize + GetLocalizedText(9772), 0, 0.100, 5.0, 0.1, startim, padding);
            // The layer accepts ±10,000,000 in steps of 1 and is cast to int on save.
            this.stepperLevel = new LabelNumericStepper(GetLocalizedText(37704), 0, -10_000_000, 10_000_000, 1, startim, padding);
            // The 0..255 range matches the ×255 scaling of AreaTransparency in Refresh and
            // SaveChanges.
            this.sliderTransparency = new LabelSlider(LanraVia.Localization.AppResources.TextGeneral, 0, 0, byte.MaxValue, 16, true, false, startim, padding * 2, LabelSlider.ValueMode.Percent);
            this.transparenceColorPicker = new LabelCheckboxColorpicker(LanraVia.Localization.AppResources.ParameterColor, 0, false);
            this.grpTransparency = new Eto.Forms.GroupBox()
            {
                Text = LanraVia.Localization.AppResources.TextTransparency,
                Content = StandardLayouts.CreateVerticalStack(new object[2]
                  {
              (object) this.sliderTransparency,
              (object) this.transparenceColorPicker
                  })
            };

            this._shaderPicker = new OptionPicker<SylaNor.Maps.Dems.ColorShader.ShaderType>(GetLocalizedText(37728), startim, 0, 0);
            this._shaderPicker.Values = SylaNor.Maps.Dems.ColorShader.ShaderList;
            this._shaderPicker.OnNewValue += new OptionPicker<SylaNor.Maps.Dems.ColorShader.ShaderType>.ValueChangedDelegate(this._shaderPicker_TValueChanged);

            this._demSunAngle = new CircleStepper(LanraVia.Localization.AppResources.VmsSunangle + GetLocalizedText(9772), 0.0, startim, 70);
            this._demSunAngle.ToolTip = LanraVia.Localization.AppResources.VmsSunangleTooltip;
            this._demSunAngle.OnNewValue += new CircleStepper.ValueChangedDelegate(this.Generics_ValueChanged);

            // The range 0..250 holds ten times the Z factor; see Refresh for the scaling.
            this._demZFactor = new LabelSlider(LanraVia.Localization.AppResources.VmsZfactor + GetLocalizedText(9772), 1, 0, 250, 0, false, false, startim, 0, LabelSlider.ValueMode.Percent);
            this._demZFactor.OnNewValue += new LabelSlider.ValueChangedDelegate(this.Generics_ValueChanged);

            WikiHelpButton hbDem = new WikiHelpButton(GetLocalizedText(37744));

            this.grpDem = new Eto.Forms.GroupBox()
            {
                Text = GetLocalizedText(37800),
                Content = StandardLayouts.CreateVerticalStack(new object[3]
                         {

              (object) StandardLayouts.CreateHorizontalStack(new object[] {(object)this._shaderPicker, (object)hbDem }),
              (object) _demZFactor,
              (object) _demSunAngle
                        })
            };

            this.chkQmvRenderAreasWhenOverlay = new LabelCheckbox(GetLocalizedText(37810), startim, false);
            this.chkQmvRenderAreasWhenOverlay.Visible = false;
            this.chkMapsforgeRenderInternalPois = new LabelCheckbox(GetLocalizedText(37860), startim, false);
            this.chkMapsforgeRenderInternalPois.Visible = false;

            this.stepperZoomoffset.OnNewValue += new LabelNumericStepper.ValueChangedDelegate(this.Generics_ValueChanged);
            this.stepperZoomoffsetPois.OnNewValue += new LabelNumericStepper.ValueChangedDelegate(this.Generics_ValueChanged);
            this.stepperLineFactor.OnNewValue += new LabelNumericStepper.ValueChangedDelegate(this.Generics_ValueChanged);
            this.stepperFontFactor.OnNewValue += new LabelNumericStepper.ValueChangedDelegate(this.Generics_ValueChanged);
            this.stepperIconFactor.OnNewValue += new LabelNumericStepper.ValueChangedDelegate(this.Generics_ValueChanged);
            this.stepperLevel.OnNewValue += new LabelNumericStepper.ValueChangedDelegate(this.Level_ValueChanged);
            this.sliderTransparency.OnNewValue += new LabelSlider.ValueChangedDelegate(this.Generics_ValueChanged);
            this.transparenceColorPicker.OnNewValue += new LabelCheckboxColorpicker.ValueChangedDelegate(this.Generics_ValueChanged);
            // This first subscription is paired with Refresh, which removes and re-adds the same
            // handler. One handler therefore stays attached after each completed refresh.
            this._renderThemePicker.OnNewValue += new OptionPicker<string>.ValueChangedDelegate(this._renderThemePicker_TValueChanged);
            this.chkMapsforgeRenderInternalPois.OnNewValue += new LabelCheckbox.ValueChangedDelegate(this.Generics_ValueChanged);
            this.chkQmvRenderAreasWhenOverlay.OnNewValue += new LabelCheckbox.ValueChangedDelegate(this.Generics_ValueChanged);

            // The buttons sit to the right of the expanded picker in the same row; without expert
            // mode the row holds only the picker.
            if (this._renderThemeEdit != null)
            {
                tableLayout1.Rows.Add((Eto.Forms.Control)StandardLayouts.CreateHorizontalStack(new object[] {StandardLayouts.CreateExpandedStackItem(_renderThemePicker), this._renderThemeEdit.Button, this._renderThemeReload.Button }));
            }
            else
            {
                tableLayout1.Rows.Add((Eto.Forms.Control)StandardLayouts.CreateHorizontalStack(new object[] {StandardLayouts.CreateExpandedStackItem(_renderThemePicker) }));
            }

            tableLayout1.Rows.Add(this.stepperZoomoffset);
            tableLayout1.Rows.Add(this.stepperZoomoffsetPois);
            tableLayout1.Rows.Add(this.stepperLineFactor);
            tableLayout1.Rows.Add(this.stepperFontFactor);
            tableLayout1.Rows.Add(this.stepperIconFactor);
            tableLayout1.Rows.Add(this.chkMapsforgeRenderInternalPois);
            tableLayout1.Rows.Add(this.chkQmvRenderAreasWhenOverlay);
            tableLayout1.Rows.Add(this.stepperLevel);
            tableLayout1.Rows.Add(this.grpTransparency);
            tableLayout1.Rows.Add(this.grpDem);
            tableLayout1.Rows.Add(null);
            tableLayout1.Padding = 6;

            return (Eto.Forms.Control)tableLayout1;
        }

        /// <summary>
        /// Exports the selected theme from the Qmv map file to an editing file and opens that file.
        /// It asks first. File.Create replaces any existing file at that path, so confirming
        /// discards earlier edits saved there.
        /// </summary>
        private void _renderThemeEdit_TClick(object sender, System.EventArgs e)
        {
            string filename;
            string geom = SylaNor.Maps.Source.MapSourceExtensions.ResolveMapFile(_map, out filename);
            // Returns without doing anything when no map file path resolves.
            if (string.IsNullOrEmpty(geom)) return;

            using (var mapvec = new LanraVia.Qmv.VectorMap(new SQLite.SQLiteConnectionEx(geom, true, false)))
            {
                var renderthemeContentFilename = mapvec.GetFilenameForEditingRenderTheme(_renderThemePicker.SelectedItem);

                // The question combines the button tooltip, a localized text and the target file
                // name. Declining leaves the file untouched.
                if (!Helper.AskYesNo(_renderThemeEdit.ToolTip + GetLocalizedText(15008) + renderthemeContentFilename, null, Eto.Forms.MessageBoxDefaultButton.OK))
                    return;

                using (var fs = System.IO.File.Create(renderthemeContentFilename))
                {
                    mapvec.ExportRenderTheme(fs, _renderThemePicker.SelectedItem);
                }
                // The file is opened only after the using block has closed the export stream.
                Helper.OpenUrl(renderthemeContentFilename);
            }
        }

        /// <summary>
        /// Reads the edited file back into the map file. It pairs with the edit button, which
        /// writes to the same path for the selected theme. Here the connection's first flag is
        /// false, unlike in export and Refresh.
        /// </summary>
        private void _renderThemeReload_TClick(object sender, System.EventArgs e)
        {
            string geom = SylaNor.Maps.Source.MapSourceExtensions.ResolveMapFile(_map, out string filename);
            if (string.IsNullOrEmpty(geom)) return;

            using (var mapvec = new LanraVia.Qmv.VectorMap(new SQLite.SQLiteConnectionEx(geom, false, false)))
            {
                var renderthemeContentFilename = mapvec.GetFilenameForEditingRenderTheme(_renderThemePicker.SelectedItem);

                // Nothing happens if no editing file exists for the selected theme.
                if (System.IO.File.Exists(renderthemeContentFilename))
                {
                    using (var fs = System.IO.File.OpenRead(renderthemeContentFilename))
                    {
                        mapvec.ImportRenderTheme(fs, _renderThemePicker.SelectedItem);
                    }

                    // Marks a geometry change and reuses the theme handler to update the details
                    // view, as if a new theme had been picked.
                    _geometryChanged = true;
                    _renderThemePicker_TValueChanged(_renderThemePicker.SelectedItem);
                }
            }
        }

        /// <summary>
        /// Sets the flag, then delegates; Generics_ValueChanged sets it again and updates the view.
        /// </summary>
        private void _shaderPicker_TValueChanged(SylaNor.Maps.Dems.ColorShader.ShaderType value)
        {
            _geometryChanged = true;
            Generics_ValueChanged(null);
        }

        /// <summary>
        /// A layer change sets only the draw-order flag, not the geometry flag.
        /// </summary>
        private void Level_ValueChanged(Eto.Forms.Control sender)
        {
            _draworderChanged = true;
            _details.UpdateFromSelection(true, true);
        }

        /// <summary>
        /// Reports what changed and writes every control value back, whatever map kind is shown.
        /// </summary>
        public void SaveChanges(ref LanraVia.Db.WhatsChanging wc)
        {
            if (NeedLazyLoad) return; // dont refresh/load when not on screen
            if (_map == null) return;

            // Geometry wins over draw order. If both flags are set, wc becomes
            // MAP_STYLE_GEOMTRY_CHANGED and only _geometryChanged is cleared, so the draw-order
            // change is reported on the next save. With neither flag set, wc keeps the caller's
            // value.
            if (_geometryChanged)
            {
                wc = LanraVia.Db.WhatsChanging.MAP_STYLE_GEOMTRY_CHANGED;
                _geometryChanged = false;
            }
            else if (_draworderChanged)
            {
                wc = LanraVia.Db.WhatsChanging.MAP_STYLE_DRAWORDER_CHANGED;
                _draworderChanged = false;
            }

            // The settings are cast and changed here, then assigned back to the map at the end.
            var vm = (LanraVia.Qmv.VecmapSettings)_map.Vecmapsettings;

            vm.ZoomOffset = (int)stepperZoomoffset.Value;
            vm.ZoomOffsetPois = (int)stepperZoomoffsetPois.Value;
            // This is the inverse of Refresh's scaling: slider 255 gives 1.0 and slider 0 gives 0.
            vm.AreaTransparency = (float)(sliderTransparency.Value / 255f);
            vm.ReplaceColorTransparent = transparenceColorPicker.Value.Item2;
            vm.DoReplaceColorTransparent = transparenceColorPicker.Value.Item1;
            vm.HillShadeSunAngle = (float)_demSunAngle.Value;
            // For example, slider 15 gives 1.5.
            vm.HillShadeZFactor = _demZFactor.Value / 10f;
            vm.RenderMapsforgeInternalPois = chkMapsforgeRenderInternalPois.Value.Value;
            vm.RenderAreasWhenOverlay = chkQmvRenderAreasWhenOverlay.Value.Value;
            vm.LineFactor = (float)stepperLineFactor.Value;
            vm.IconFactor = (float)stepperIconFactor.Value;
            vm.FontFactor = (float)stepperFontFactor.Value;
            // Only kinds with a theme list overwrite RenderTheme; the others keep their stored
            // theme.
            if (_renderThemePicker.HasValues)
                vm.RenderTheme = _renderThemePicker.SelectedItem;
            vm.DemShaderType = (int)_shaderPicker.SelectedItem;

            _map.Layer = (int)stepperLevel.Value;
            _map.Vecmapsettings = vm;
        }
    }
}
