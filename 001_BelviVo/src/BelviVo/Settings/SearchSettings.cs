/*
 * Stores search preferences as plain properties whose setters keep values unchanged, and builds
 * Eto.Forms controls to edit some of them. Each Create method returns a new control on every call,
 * passing this instance and a numbered resource string to a setting control type from
 * BelviVo.Settings.Controls. The enum group controls take a list of values and a list of labels of
 * equal length.
 */
using System.Collections.Generic;

using LanraVia.Search;
using LanraVia.Localization;
using LanraVia.Portal;

using BelviVo.Settings.Controls;

using Eto.Forms;
using Imaging;

namespace BelviVo.Settings
{
    public class SearchSettings
    {
        /// <summary>
        /// Starts as a fresh SearchParameter, so it is not null unless a caller assigns null.
        /// </summary>
        public LanraVia.Search.SearchParameter Parameter
        {
            get
            {
                return parameter;
            }
            set
            {
                parameter = value;
            }
        } private LanraVia.Search.SearchParameter parameter = new LanraVia.Search.SearchParameter();

        public LanraVia.Search.SearchParameter.eWhere ZenteViaWhere
        {
            get
            {
                return zenteViaWhere;
            }
            set
            {
                zenteViaWhere = value;
            }
        } private LanraVia.Search.SearchParameter.eWhere zenteViaWhere = LanraVia.Search.SearchParameter.eWhere.Mapdetail;

        /// <summary>
        /// The default ORs three flags together, so Name, Poi and Address are all set from the
        /// start.
        /// </summary>
        public LanraVia.Search.SearchParameter.eFilter ZenteViaFilter
        {
            get
            {
                return zenteViaFilter;
            }
            set
            {
                zenteViaFilter = value;
            }
        } private LanraVia.Search.SearchParameter.eFilter zenteViaFilter = LanraVia.Search.SearchParameter.eFilter.Name | LanraVia.Search.SearchParameter.eFilter.Poi | LanraVia.Search.SearchParameter.eFilter.Address;

        /// <summary>
        /// A public field rather than a property, defaulting to true; nothing in this class reads
        /// it.
        /// </summary>
        public bool UseAppSettings = true;
        public eSearchInWhichDbsMappage FindDbFilterMappage
        {
            get
            {
                return findDbFilterMappage;
            }
            set
            {
                findDbFilterMappage = value;
            }
        } private eSearchInWhichDbsMappage findDbFilterMappage = eSearchInWhichDbsMappage.Routefiles;

        /// <summary>
        /// The default ORs four sources together: Online, Mapdetail, Routefiles and Geonames.
        /// </summary>
        public eSearchInWhichDbs FindDbFilter
        {
            get
            {
                return findDbFilter;
            }
            set
            {
                findDbFilter = value;
            }
        } private eSearchInWhichDbs findDbFilter = eSearchInWhichDbs.Online | eSearchInWhichDbs.Mapdetail | eSearchInWhichDbs.Routefiles | eSearchInWhichDbs.Geonames;

        public eSearchDbFieldsFlags SearchDbFlags
        {
            get { return searchDbFlags; }
            set
            {
                searchDbFlags = value;
            }
        } private eSearchDbFieldsFlags searchDbFlags = eSearchDbFieldsFlags.Name1;

        /// <summary>
        /// No initializer, so the region starts as the enum's zero value, which may or may not be
        /// one of the four values offered by CreateRegionControl.
        /// </summary>
        public eSearchRegion FindRegionFilterMap
        {
            get { return findRegionFilterMap; }
            set
            {
                findRegionFilterMap = value;
            }
        } private eSearchRegion findRegionFilterMap;

        /// <summary>
        /// Defaults to 50000; the setter accepts any int, including zero or negative values.
        /// </summary>
        public int FindRadiusMeter
        {
            get { return findRadiusMeter; }
            set
            {
                findRadiusMeter = value;
            }
        } private int findRadiusMeter = 50000;

        /// <summary>
        /// Defaults to 4; the setter does not enforce the 0 and 9999 values passed to the stepper
        /// in CreateAutoStartControl.
        /// </summary>
        public int AutoStartSearchCharacters
        {
            get { return autoStartSearchCharacters; }
            set
            {
                autoStartSearchCharacters = value;
            }
        } private int autoStartSearchCharacters = 4;

        /// <summary>
        /// Starts empty; this class adds no cap and no duplicate check, so entries are kept exactly
        /// as assigned.
        /// </summary>
        public List<string> SearchHistory
        {
            get { return searchHistory; }
            set { searchHistory = value; }
        } private List<string> searchHistory = new List<string>();

        /// <summary>
        /// Builds a NumericSettingControl&lt;int&gt; over this instance with two resource strings;
        /// the numeric arguments are all zero and the flag is false.
        /// </summary>
        public Control CreateRadiusControl()
        {
            return new NumericSettingControl<int>(StringResources.aJl2(24566), this, StringResources.aJl2(28052),
                0, 0, 0, false);
        }

        public Control CreateAutoStartControl()
        {
            return new NumericStepperSettingControl(StringResources.aJl2(28086), this, StringResources.aJl2(28148), 0, 9999, 0, 1, 0, 0, 0);
        }

        public Control CreateSearchDbFlagsControl()
        {
            // Three enum values and three labels are passed in the same order; the third label is
            // built by joining the Name text, a resource string and the Properties text.
            return new EnumSettingGroupboxControl<eSearchDbFieldsFlags>(AppResources.FindWhichFields, this, StringResources.aJl2(28202),
                new List<eSearchDbFieldsFlags>()
                {eSearchDbFieldsFlags.Name1,eSearchDbFieldsFlags.Name1_Name2,eSearchDbFieldsFlags.All,},

                new List<string>()

                {StringResources.aJl2(16426) ,  AppResources.Properties,AppResources.Name+StringResources.aJl2(8468)+AppResources.Properties},

                null, Orientation.Vertical);
        }

        public Control CreateSearchDbsControl()
        {
            // The generic type is eSearchInWhichDbsMappage, matching FindDbFilterMappage rather
            // than FindDbFilter. Its four values line up with four labels by position, for example
            // Routefiles with TextAll and Cursor with CurrentMap.
            return new EnumSettingGroupboxControl<eSearchInWhichDbsMappage>(AppResources.FindWhere, this, StringResources.aJl2(28232),
                 new List<eSearchInWhichDbsMappage>()
                 {eSearchInWhichDbsMappage.Routefiles
                ,eSearchInWhichDbsMappage.Mapdetail
                ,eSearchInWhichDbsMappage.Onlineonly
                ,eSearchInWhichDbsMappage.Cursor},

                 new List<string>()

                 {AppResources.TextAll  , AppResources.DatabasesText  ,StringResources.aJl2(28274)
                  ,AppResources.CurrentMap},

                 null, Orientation.Vertical);
        }

        public Control CreateRegionControl()
        {
            // Offers four eSearchRegion values, Mapdetail, Cursor, Position and All, paired in
            // order with the area labels from AppResources.
            return new EnumSettingGroupboxControl<eSearchRegion>(StringResources.aJl2(28298), this, StringResources.aJl2(28314)
                 , new List<eSearchRegion>()
                 {eSearchRegion.Mapdetail
                ,eSearchRegion.Cursor
                ,eSearchRegion.Position
                ,eSearchRegion.All}
                 ,
                 new List<string>()
                 {AppResources.FindAreaMapdetail, AppResources.FindAreaCursor
                  ,AppResources.FindAreaLocation
                  , AppResources.FindAreaWorld
                 }
                 ,
                 null, Orientation.Vertical);
        }
    }
}
