/*
 * Holds photo import, preview, list, export and time zone options as plain fields behind
 * properties, and builds Eto.Forms controls that edit them. Each factory method passes this
 * instance plus a property name taken with nameof to a setting control, so the property names and
 * the controls stay tied together through renames. CreateListThumbnailControls nests the stack
 * from CreateImageControls above its own picker, passing its adjacentHeight through.
 */
using System;
using System.Collections.Generic;
using Eto.Forms;
using BelviVo.Settings.Controls;
using BelviVo.UI;
using LanraVia.Localization;

namespace BelviVo.Settings
{
    public class PhotoSettings
    {
        /// <summary>
        /// Static reference to current settings
        /// </summary>
        internal static PhotoSettings Current;

        /// <summary>
        /// Every setter below stores the value as given, with no range check or change
        /// notification, so negative or zero sizes are kept unchanged.
        /// </summary>
        private string importFolder = string.Empty;
        public string ImportFolder {
            get => importFolder;
            set {
                importFolder = value;
            }
        }

        private int previewSize = 1600;
        public int PreviewSize {
            get => previewSize;
            set {
                previewSize = value;
            }
        }

        /// <summary>
        /// The default of 512 is one of the picker values offered in CreateImageControls, where 0
        /// is shown with the no-preview label.
        /// </summary>
        private int thumbnailSize2 = 512;
        public int ThumbnailSize2 {
            get => thumbnailSize2;
            set {
                thumbnailSize2 = value;
            }
        }

        /// <summary>
        /// Edited through the numeric control in CreateExportControls rather than a picker, so it
        /// is not limited to a fixed list of sizes.
        /// </summary>
        private int thumbnailSize3 = 32;
        public int ThumbnailSize3 {
            get => thumbnailSize3;
            set {
                thumbnailSize3 = value;
            }
        }

        private bool tablenamesFromFolders;
        public bool TablenamesFromFolders {
            get => tablenamesFromFolders;
            set {
                tablenamesFromFolders = value;
            }
        }

        private bool loadFullImage;
        public bool LoadFullImage {
            get => loadFullImage;
            set {
                loadFullImage = value;
            }
        }
        

        private string exportFolder = string.Empty;
        public string ExportFolder {
            get => exportFolder;
            set {
                exportFolder = value;
            }
        }

        private bool exportAddNumbering;
        public bool ExportAddNumbering {
            get => exportAddNumbering;
            set {
                exportAddNumbering = value;
            }
        }

        private string exportPrefix = string.Empty;
        public string ExportPrefix {
            get => exportPrefix;
            set {
                exportPrefix = value;
            }
        }

        private int exportSize = 1600;
        public int ExportSize {
            get => exportSize;
            set {
                exportSize = value;
            }
        }

        /// <summary>
        /// A float, so fractional hours are representable; the stepper in CreateImageControls is
        /// given -12 and 12 as its bounds.
        /// </summary>
        private float defaultTimeZoneHours;
        public float DefaultTimeZoneHours {
            get => defaultTimeZoneHours;
            set {
                defaultTimeZoneHours = value;
            }
        }

        /// <summary>
        /// The default of 64 is one of the seven values offered by the picker in
        /// CreateListThumbnailControls.
        /// </summary>
        private int listThumbnailSize = 64;
        public int ListThumbnailSize {
            get => listThumbnailSize;
            set {
                listThumbnailSize = value;
            }
        }

        private bool useLibRaw = true;
        public bool UseLibRaw {
            get => useLibRaw;
            set {
                useLibRaw = value;
            }
        }

        

        /// <summary>
        /// Control to select thumbnail and preview size
        /// </summary>
        /// <param name="adjacentHeight">Height in control grid covered by tall control adjacent to this control</param>
        /// <returns></returns>
        public Control CreateImageControls(int adjacentHeight = 120)
        {
            // The value list and label list are matched by position, so 1024 shows as "1024 px";
            // both lists must keep the same length and order when edited.
            var sizeSetting = new PickerSettingControl<int>(AppResources.PhotoSettings1, this, nameof(ThumbnailSize2), new List<int>() { 0, 512, 1024, 1600 }, new List<string>() { AppResources.NoPreview, "512 px", "1024 px", "1600 px" }, 0, adjacentHeight, 90);
            var loadFullImageSetting = new BoolSettingControl("Load full image, may slow down navigation", this, nameof(LoadFullImage), 0);
            var timeZoneHoursSetting = new NumericStepperSettingControl("Fallback time zone", this, nameof(DefaultTimeZoneHours), -12, 12, 1, 1, 0, adjacentHeight);
            // Stack order is the full-image checkbox first, then the size picker, then the time
            // zone stepper.
            return StandardLayouts.CreateVerticalStack(loadFullImageSetting, sizeSetting, timeZoneHoursSetting);
        }
        /// <summary>
        /// Control to select size of thumbnails in photo list
        /// </summary>
        /// <returns></returns>
        public Control CreateListThumbnailControls(int adjacentHeight = 0)
        {
            // No label list is passed here, unlike the other pickers.
            var setting= new PickerSettingControl<int>("Size of thumbnails in photo list", this, nameof(ListThumbnailSize), new List<int>() { 32, 48, 64,96, 128, 192 ,256 }, null);
            // After each new value, asks the list control of the active explorer to select by an
            // empty name.
            setting.OnNewValue += async (v) => { await QvxApp.XplorerManager.Active.ListControl.SelectByNameAsync(""); };
            // The image controls receive the same adjacentHeight, which defaults to 0 here but to
            // 120 when CreateImageControls is called directly.
            return  StandardLayouts.CreateVerticalStack(CreateImageControls(adjacentHeight), setting);
        }

        /// <summary>
        /// Control to select export settings
        /// </summary>
        /// <param name="adjacentHeight">Height in control grid covered by tall control adjacent to this control</param>
        /// <returns></returns>
        public Control CreateExportControls(int adjacentHeight = 0)
        {
            var useLibRawSetting = new BoolSettingControl(AppResources.PhotoSettings2, this, nameof(UseLibRaw), 0);
            var thumbSetting = new NumericSettingControl<string>("Thumbnail size (pixel count)", this, nameof(ThumbnailSize3),0,0,0, false);
            // Two special values sit among the pixel sizes: 0 is labelled with the original-photo
            // text and -1 with "Full"; the default of 1600 matches an entry.
            var sizeSetting = new PickerSettingControl<int>(AppResources.PhotoSettings3, this, nameof(ExportSize), new List<int>() { 0, 512, 1024, 1280, 1600, 1920, -1 }, new List<string>() { AppResources.OriginalPhoto, "512 px", "1024 px", "1280 px", "1600 px", "1920 px", "Full" });
            return StandardLayouts.CreateVerticalStack(useLibRawSetting, thumbSetting, sizeSetting);
        }
    }
}
