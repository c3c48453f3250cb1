/*
 * Builds a map rendering settings page and binds each control to the app-wide map settings.
 * BuildLayout creates the steppers, checkboxes and tile-resolution picker, groups them into
 * General, Debugging and DEM sections, and then calls WireEvents. WireEvents loads each control
 * from QvxApp.Settings.Maps and attaches a handler that writes every change back. Most handlers
 * then ask QvxApp.MapsManager to re-render all maps, with flags chosen for what changed; the
 * shader and multipass settings show a restart prompt instead. The controls are fields shared by
 * both methods, so WireEvents works only after BuildLayout has created them.
 */
using System.Collections.Generic;
using Eto.Forms;
using BelviVo.Settings;
using LanraVia.Localization;
using QvxWin;
using System;
using BelviVo.UI.Maps;

namespace BelviVo.UI
{
    public class RenderMapSettings
    {
        CheckBox chkDebugNoTileupdate;
        CheckBox chkDebugRects;
        CheckBox chkDebugLightshader;
        CheckBox chkDebugNoLevelChange;
        CheckBox chkNoRtreeCheck;
        CheckBox chkQuality;
        CheckBox chkDebugShader150;
        NumericStepper numTextureSize;
        NumericStepper numScaleFactor;
        NumericStepper numTileSegments;
        NumericStepper numMaxJobs;
        NumericStepper numMultipassSamples;
        /// <summary>
        /// These flags ensure that each restart prompt appears at most once for this instance of
        /// the page. After the first change, further changes are still saved but show no message.
        /// </summary>
        bool restartmessage1 = false;
        bool restartmessage2 = false;

        /// <summary>
        /// The picker maps each label to a level offset stored in LevelOffset.
        /// </summary>
        OptionPicker<int> tileresolutionpicker;

        public RenderMapSettings()
        {

        }

        /// <summary>
        /// Each call creates new controls and subscribes new handlers to them, so the returned
        /// layout should be built once per page.
        /// </summary>
        public TableLayout BuildLayout()
        {
            // The texture size steps by 128 from 128 to 1024, so it can take only the values 128,
            // 256 and so on up to 1024.
            numTextureSize = new NumericStepper { Increment=128, MinValue=128, MaxValue = 1024 };
            // With one decimal place and a 0.1 increment, the scale factor runs from 0.1 to 3.0 in
            // tenths.
            numScaleFactor = new NumericStepper { Increment = 0.1, MinValue=0.1, MaxValue=3, DecimalPlaces=1 };
            numTileSegments = new NumericStepper { Increment=1, MinValue=4, MaxValue=32 };
            numMaxJobs = new NumericStepper { Increment = 1,  MinValue=1, MaxValue=16 };

            numMultipassSamples = new NumericStepper { Increment = 1, MinValue = 0, MaxValue = 8 };

            chkDebugRects = new CheckBox { Text = "DebugRects" };
            chkDebugShader150 = new CheckBox { Text = "Shader150" };
            chkDebugNoTileupdate = new CheckBox { Text = "NoTileUpdate" };
            chkDebugNoLevelChange = new CheckBox { Text = "NoLevelChange" };
            chkDebugLightshader = new CheckBox { Text = "LightShader" };
            chkQuality = new CheckBox { Text = "TextureQualityLinear" };
            chkNoRtreeCheck = new CheckBox { Text = "NoRtreeChecks" };

            // The labels are given a fixed width of 150 so that the steppers beside them line up.
            var stackLayout1 = StandardLayouts.CreateHorizontalStack(new object[] { new Label { Text = AppResources.MapSettingGlobalScalefactor, Width = 150 }, numScaleFactor });
            var stackLayout3 = StandardLayouts.CreateHorizontalStack(new object[] { new Label { Text = AppResources.MapSettingMaxConcurrentJobs, Width = 150 }, numMaxJobs });
            var stackLayout5 = StandardLayouts.CreateHorizontalStack(new object[] { new Label { Text = AppResources.MapSettingMultipassSamples, Width = 150 }, numMultipassSamples });


            tileresolutionpicker = new OptionPicker<Int32>(AppResources.TextTileResolutionLevel, 150, 0, 0);
            tileresolutionpicker.ValueLabels= new List<string> {AppResources.TextLow, AppResources.TracklogResolutionMed, AppResources.TextNormal, AppResources.TextHigh+"-Retina" };
            // The values pair with ValueLabels by position. For example, choosing the "-Retina"
            // label stores 1, and the low label stores -2.
            tileresolutionpicker.Values = new List<Int32> { -2, -1, 0, 1 };

            // DEM changes only mark the terrain mesh dirty. They leave the tile settings alone.
            var gdem = QvxApp.Settings.Maps.Dem.BuildDemControls((s, v) => { QvxApp.MapsManager.RequestRenderAll(SylaNor.Maps.World.eRenderLoopFlags.MeshDirty); });
            GroupBox gcommon;
            {
                gcommon = new GroupBox();
                gcommon.Text = "General";
                gcommon.Content = StandardLayouts.CreateVerticalStack(new object[] { tileresolutionpicker, stackLayout1, stackLayout5, 3 });
            }
            GroupBox gdebug;
            {
                gdebug = new GroupBox();
                gdebug.Text = "Debugging";
                gdebug.Visible = true;
                gdebug.Content = StandardLayouts.CreateVerticalStack(new object[] { chkDebugNoTileupdate, chkDebugRects, chkDebugNoLevelChange, chkNoRtreeCheck, stackLayout3, 3 });
            }

            // This must run after all controls above exist, because WireEvents reads and
            // subscribes to those fields.
            WireEvents();
            return StandardLayouts.CreateTableFromRows(new object[] { StandardLayouts.CreateTitledPanel("Rendering", 0), gcommon, gdebug, gdem });
        }

        void WireEvents()
        {
            // The checkbox is the inverse of AutoCreateTiles: checking "NoTileUpdate" turns
            // automatic tile creation off. The value is assigned before the handler is attached,
            // so loading it triggers no render request.
            chkDebugNoTileupdate.Checked = !QvxApp.Settings.Maps.TestDebug.AutoCreateTiles;
            chkDebugNoTileupdate.CheckedChanged += (s, v) =>
            {
                QvxApp.Settings.Maps.TestDebug.AutoCreateTiles = !chkDebugNoTileupdate.Checked.Value;
                // A refresh is needed only when updates are turned back on, to catch up on tiles
                // that were skipped.
                if (QvxApp.Settings.Maps.TestDebug.AutoCreateTiles)
                    QvxApp.MapsManager.RequestRenderAll(SylaNor.Maps.World.eRenderLoopFlags.UpdateVisibleTiles);
            };
            chkDebugNoLevelChange.Checked = QvxApp.Settings.Maps.TestDebug.NoLevelChange;
            chkDebugNoLevelChange.CheckedChanged += (s, v) =>
            {
                QvxApp.Settings.Maps.TestDebug.NoLevelChange = chkDebugNoLevelChange.Checked.Value;
                // As with tile updates, visible tiles are refreshed only when level changes are
                // allowed again.
                if (!QvxApp.Settings.Maps.TestDebug.NoLevelChange)
                    QvxApp.MapsManager.RequestRenderAll(SylaNor.Maps.World.eRenderLoopFlags.UpdateVisibleTiles);
            };
            chkNoRtreeCheck.Checked = QvxApp.Settings.Maps.TestDebug.NoRtreeChecks;
            chkNoRtreeCheck.CheckedChanged += (s, v) =>
            {
                QvxApp.Settings.Maps.TestDebug.NoRtreeChecks = chkNoRtreeCheck.Checked.Value;
                QvxApp.MapsManager.RequestRenderAll(SylaNor.Maps.World.eRenderLoopFlags.ScaleFactorChanged);
            };

            chkQuality.Checked = QvxApp.Settings.Maps.TextureQualityLinear;
            chkQuality.CheckedChanged += (s, v) =>
            {
                QvxApp.Settings.Maps.TextureQualityLinear = chkQuality.Checked.Value;
                QvxApp.MapsManager.RequestRenderAll(SylaNor.Maps.World.eRenderLoopFlags.RedrawAllTiles);
            };

            chkDebugRects.Checked = QvxApp.Settings.Maps.TestDebug.DebugRects;
            chkDebugRects.CheckedChanged += (s, v) =>
            {
                QvxApp.Settings.Maps.TestDebug.DebugRects = chkDebugRects.Checked.Value;
                // The setting is saved even when no map is active. In that case there is no
                // control to toggle, so the handler returns early.
                MapControlWithToolbar MapControlWithToolbar = QvxApp.MapsManager.Active;
                if (MapControlWithToolbar == null)
                    return;
                MapControlWithToolbar.ToggleDebugTile( chkDebugRects.Checked.Value);
            };

            numTextureSize.Value = QvxApp.Settings.Maps.TextureSizeOld;
            numTextureSize.ValueChanged += (s, v) =>
            {
                QvxApp.Settings.Maps.TextureSizeOld = (int)numTextureSize.Value;
                QvxApp.MapsManager.RequestRenderAll(SylaNor.Maps.World.eRenderLoopFlags.RedrawAllTiles);
            };
            numScaleFactor.Value = QvxApp.Settings.Maps.UserScaleFactor;
            numScaleFactor.ValueChanged += (s, v) =>
            {
                // The stepper yields a double, which is narrowed to float for storage. Scale
                // changes also affect line dashes, so both flags are OR'd into one request.
                QvxApp.Settings.Maps.UserScaleFactor = (float)numScaleFactor.Value;
                QvxApp.MapsManager.RequestRenderAll(SylaNor.Maps.World.eRenderLoopFlags.ScaleFactorChanged | SylaNor.Maps.World.eRenderLoopFlags.DashSettingsChanged);
            };
            // The picker is set from the stored offset before its handler is attached.
            tileresolutionpicker.SelectItem(QvxApp.Settings.Maps.LevelOffset);
            tileresolutionpicker.OnNewValue += (v) =>
            {
                QvxApp.Settings.Maps.LevelOffset = v;
                QvxApp.MapsManager.RequestRenderAll(SylaNor.Maps.World.eRenderLoopFlags.UpdateVisibleTiles);
            };
            numMaxJobs.Value = QvxApp.Settings.Maps.MaxConcurrentTileJobs;
            numMaxJobs.ValueChanged += (s, v) =>
            {
                // The maximum number of concurrent tile jobs is kept within 1 to 16 by the
                // stepper's range.
                QvxApp.Settings.Maps.MaxConcurrentTileJobs = (int)numMaxJobs.Value;
                QvxApp.MapsManager.RequestRenderAll(SylaNor.Maps.World.eRenderLoopFlags.RedrawAllTiles);
            };

            // The sample count is loaded here, but its handler is attached further down. Loading
            // the value therefore shows no prompt.
            numMultipassSamples.Value = QvxApp.Settings.Maps.MultipassSamples;
            chkDebugShader150.Checked = QvxApp.Settings.Maps.UseShader150;
            chkDebugShader150.CheckedChanged += (s, v) =>
            {
                // The setting takes effect only after a restart, so no render is requested. The
                // user is told once instead.
                QvxApp.Settings.Maps.UseShader150 = chkDebugShader150.Checked.Value;

                if(!restartmessage1)
                {
                    Helper.ShowMessage(string.Format(AppResources.PleaseRestartAppSetting, "Shader150"), MessageBoxType.Information);
                }
                restartmessage1 = true;
            };
            numMultipassSamples.ValueChanged += (s, v) =>
            {
                // The sample count is stored as an int from 0 to 8, and the restart prompt is
                // shown only the first time it changes.
                QvxApp.Settings.Maps.MultipassSamples = (int)numMultipassSamples.Value;
                if (!restartmessage2)
                {
                    Helper.ShowMessage(string.Format(AppResources.PleaseRestartAppSetting, "MultipassSamples"), MessageBoxType.Information);
                    restartmessage2 = true;
                }
            };
            chkDebugLightshader.Checked = QvxApp.Settings.Maps.TextureLightShader;
            chkDebugLightshader.CheckedChanged += (s, v) =>
            {
                QvxApp.Settings.Maps.TextureLightShader = chkDebugLightshader.Checked.Value;
                // Toggling the light shader marks the map layers dirty, so they are redrawn with
                // the new setting.
                QvxApp.MapsManager.RequestRenderAll(SylaNor.Maps.World.eRenderLoopFlags.LayerDirty);
            };
        }
    }
}
