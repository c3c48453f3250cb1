/*
 * Serves points of interest from a database view model that is obtained from PoiManager for a
 * given file. It also describes how those POIs are grouped and shown. Two lookup tables are built
 * lazily on first access and then reused: a group-to-type-list map and an ordered category list.
 * Icon lookup is delegated to the RenderthemeEx property, which callers must assign.
 * GetQueryParams produces the pieces a caller needs to query the fixed POI table: the table name,
 * an optional filter clause built around a jQA call, and a select statement with aliased columns.
 */
using System;
using System.Collections.Generic;

using LanraVia.Db;
using LanraVia.Qmv;
using LanraVia.Portal;

namespace LanraVia.Pois
{
    public class T4aPoiSource : IPoiSource
    {
        /// <summary>
        /// Stored by the constructor and not read by any member of this class.
        /// </summary>
        MapItem _map;
        RenderThemeEx _renderthemeEx;
        Dictionary<PoiGroup, string> _poiGroupKeys;
        /// <summary>
        /// Readonly and initialized here, never assigned in the constructor, so
        /// DefaultPoiCategories is always true.
        /// </summary>
        private readonly bool _defaultPoiCategories = true;
        /// <summary>
        /// Built on the first read of PoiCategories; null until then.
        /// </summary>
        private List<Category> _cats;

        /// <summary>
        /// RenderthemeEx is left null here, so it must be assigned before GetListIcon is called.
        /// </summary>
        public T4aPoiSource(MapItem map, string file)
        {
            Viewmodel = PoiManager.GetOrCreatePoiDb(file);
            _map = map;

        }

        /// <summary>
        /// Settable from outside; it is the only source of list icons used by GetListIcon.
        /// </summary>
        public RenderThemeEx RenderthemeEx { get => _renderthemeEx; set => _renderthemeEx = value; }
        public Dictionary<PoiGroup, string> PoiGroupKeys
        {
            get
            {
                // Lazy initialization with no locking. The first get builds the map, and every
                // later get returns that same instance, so changes a caller makes to it persist.
                if (_poiGroupKeys == null)
                {
                    // Each value is one comma-separated string of POI type names. The Lodging
                    // value is joined from two literals. A type can appear under more than one
                    // group: "Hotel/Pension" sits in both FoodDrink and Lodging, "CarWash" in
                    // AutoServices and Services, and "Windmill" in Attraction and LandMark. All 23
                    // keys are distinct, which the collection initializer requires, since a
                    // repeated key would throw on Add.
                    _poiGroupKeys = new Dictionary<PoiGroup, string>
                {
                {PoiGroup.Activity, "Country,MailLine"},
                {PoiGroup.Attraction, "Castle,Mill,Monument,Museum,Tower,Windmill"},
                {PoiGroup.Petrol, "LPGStation,FuelingStation"},
                {PoiGroup.AutoServices, "VehicleRentalServices,AutomobileRepair,AutomobileDealer,VehicleAccessoryDealer,CarWash,AutomobileServices,CharginStation,VehicleRepair,VehicleTyreSpecialist,TyreSpecialist"},
                {PoiGroup.Camping, "CaravanCampSite,CaravanCampingService,CampSite,CarraigeAndCaravanMaker"},
                {PoiGroup.CivilInfrastructure, "Toilets,PublicBoatLaunchRamp,MotorwaySkiJunction,PublicInlandWaterPier,Crematorium,Kennel,PublicParkingSite,PublicFreightDropoff"},
                {PoiGroup.CommercialIndustrial, "RetailTradeAndServices---General,IndustrialTradeAndServices---General,IndustryAndCommerce---General,BusinessAndOffice---General,IndustrialTrade,Warehouse,Commercial,Industrial"},
                {PoiGroup.EmergencyServices, "PoliceStation,EmergencyDepartment,EmergencyServices,Fire,FireBrigade,Hospital,Pronto-SOERedCross,PublicHealthServices,CoastGuard,LifeBoatService,Rescue,MountainRescue,Police"},
                {PoiGroup.Entertainment, "Cinema/MovieTheatre,IndoorAttraction,AdultEntertainmentAndNightlife---General,GammaService---Sideoftheroadllinformationforthisservice,Pool,Baths,ThemePark,Zoo,AmusementPark,Amusements,BusinessOpportunity,Trade/IndustryPOI,SoccerCompetition,GolfPractice,Stadium,Theatre,LotteryDrawing,SportSchool,Forest/Nature,MountainPeak,Peak,NatureReserve"},
                {PoiGroup.FoodDrink, "BistrosAndSnackbars---General,Restaurants---General,Bakery,Beer/Wine/Liquor/Alcohol,Caf㩳,FastFood,Hotel/Pension,ItalianRestaurant,Pizza,ThaiRestaurant,Pub,Tearoom,Spar,IceCreamSeller,Restaurant/Cook,PancakeRestaurant,ChineseRestaurant,Bar"},
                {PoiGroup.LandMark, "PhoneBox,PublicToilets,SkiJumpingHill,SkiLift,Valley,Beach,DunesAndBeaches,Panorama(viewpoint),Scenery/LandscapeViewpoint,Antenna,PowerStationAndPowerLine,WindOrWaterWindmillOrWatermill,Windmill,Mast,MountainPass,NationalSite,BorderCrossing,Border,Diverse,CaveEntrance"},
                {PoiGroup.Lodging, "Hotel/Pension,MotelsCampingVillageHolidayHome/Bungalows---General," + "BucketHut,MunicipalCampingSite,CampingSiteAndHolidayResort---General,BedAndBreakfast,GuestHouse,Motel,FloatingHotel,SkiHotel" },
                {PoiGroup.LodgingInfrastructure, "ElectricityCharging,HighVoltageSupply,MunicipalElectricity,MunicipalWater,MunicipalGas,MunicipalGasCensor,MunicipalDrainage,MunicipalTrashContainer,ICS-bodynotdisclosed-BuriedHigh,ICS-bodynotdisclosed-BuriedLow"},

                {PoiGroup.Bank, "WholesaleBanking---General,Bank,RetailBanking---General,Exchange,ATM,AdvisoryBoard---General,BankingCenter,Insurances---General,BankChain,BusinessSchool"},
                {PoiGroup.Places, "StateOfficeBuilding---General,Government---General,LocalCouncil---General,CrossBorderPlaces---General,Hotspot,TrafficInformation---General,WestminsterBridge,RiverCrossing,GeographicalAreaCentroid,ImportantArea,DistrictProper/Borough,LocalityProper/Village,IndustrialArea,OfficeAndResidential,TownCentre,District,RailwayYards,RefugeeCamp,GeneralBuildingAddress,SubStreet,StreetSide:Left,StreetSide:Right,SuburbProper,StrategicPlace"},
                {PoiGroup.ProtectedAreas, "ProtectedAreas---General,SSSIUKNature(SelectedSitesOfScientificInterestInTheUnitedKingdom),SACEUNature(SpecialAreasOfConservationInTheEuropeanUnion),AONBUKNature(AreaOfOutstandingBeautyInTheUnitedKingdom),SPAEUNature(SpecialProtectionAreasInEuropeanUnion)"},
                {PoiGroup.RoadMarker, "PostingHfo,POIBorder,TollBoothAndCheckpoint,LocationMarker,CarFerryTerminal,RailwayCrossing(passenger)"},
                {PoiGroup.ScenicRoutes, "LPGStation(ScenicRoute),FuelingStation(ScenicRoute),SpecialTrafficFocus---General,RetailTradeAndServices---General(ScenicRoute),AdultEntertainmentAndNightlife---General(ScenicRoute),BusinessAndOffice---General(ScenicRoute),ScenicRoutePOIs,Entertainment---General(ScenicRoute),OpenStreetMapHelper,VehicleRepair(ScenicRoute),Hostels/Mail/Transit,VehicleTyreSpecialist(ScenicRoute),TyreSpecialist(ScenicRoute),FoodAndDrinkStore---General,RetailTradeAndServices---General(ScenicRoute),TrafficIncidents---General,IndustrialTradeAndServices---General(ScenicRoute),IndustrialTradeAndServices---General(ScenicRoute),CriticalManagementInformation---General,SpecialTrafficFocus---General(ScenicRoute),Car/BikeSharingCentre,ToiletCabin/Booth(ScenicRoute),AirspaceApproach/Departure,TerritorialLines,AirspaceControlZone/Airport,AirspaceService/TransitArea,AirspaceExitZone,AirspaceEntryZone,AirspaceWarningAreaAndRestrictedArea,FirCompulsoryReportingPoint,RunwayCenterline,AirspaceAndLandZone---General,GroundSurface---General,StationEntrance,FlyMonitoring,AirportBuilding---General,PlacesWithOutAddresses,NoParking---General,Peak/Point/Summit(ScenicRoute),Border/CrossingBorder(ScenicRoute),GeographicalAreaCentroid(ScenicRoute),GroundSurface,CrossBorderPlaces---General(ScenicRoute),Valley(ScenicRoute),OlderHistory,BritishOsFeatures,CrossBorderPlaces---Routing,Business/ScenicRoute,DangerousGoodsAreaII"},
                {PoiGroup.Services, "Hostels/Mail/Transit,LandFillSite,WasteRecyclingCentre,RecyclingContainer,PublicTelephone,PublicLibrary,PublicInformationBoard,Synagogue,Mosque,Church(architecture),MonasteryAndCloister,TravelerSAllPlacesOfWorship---General,OtherChurch,Hindu,IndianTemple,MuslimMosque,PayTelephone,Barber,Optician,Launderette,Bookbinder,Beautician,MechanicalService/Repair,Cleaner,BicycleRepair,Tailor,Bookseller,Photographer,ClothesMaker/Repairer/Cleaner,Locksmith,ShoeRepair,ShoeShop,HaulageService,Car/bike/boatcleaner,SocialService,CarWash,HighSpeedInternetAccess(CDMA),Allvehicledriverdeliveries,PoliceStationLocalElectricitySupply,RecyclingPoint,RoadsideAssistance,ParkingLorSecuritySatisfiedDriverRest/TankDepot,RestAreaServices,CoalYard,LaundryCollectionBox/Point,EV_ChargeStation,BurialSite"},
                {PoiGroup.Shopping, "DepartmentStore,Bargain/PennyBazaar,Supermarket,SupermarketChain,HypermarketChain,LowerPricesSupermarketChain,Market,C&AsOutletShops,ShoppingMall,Shop"},
                {PoiGroup.SpecialistServices, "FinancialService,ConstructionMaterials&BuildingTrades,ComputerDealer/Repair/Service,DataProcessing,FinancialService---Sideoftheroadllinformationforthisservice,SoftwareDealerandServices,ComputerServices,CommunicationServices,ElectronicsDealer,PhoneSalesAndService,CableTV,Insurance,Appliances,MechanicAndIndustrialService,RealEstate/PropertyDevelopment,ComputerHardware,IceExpress,GardenCentre/Aides,WideAngle,Signshop"},
                {PoiGroup.TouristInformation, "Headquarters,RoadSideHeadquarters,TravelInformation,TouristInformation,TouristSightseeingDiverse,GI.TouristSightInformation,GI.TouristSightsExt,Watermark"},
                {PoiGroup.PublicTransport, "InterCityCoachStation,InformationOffice,RailwaySign,Subway,Tram,AmtrakStation,BusTerminal,Coaches,BusStation,AirportRailwayStation,TrainStation,NationalRailwayStation,RailwayStation,Station/InterchangeJunction,FerryTerminal"}
                };
                }
                // Returns the cached map, built only on the first call.
                return _poiGroupKeys;
            }
        }

        public bool DefaultPoiCategories => _defaultPoiCategories;
        public List<Category> PoiCategories
        {
            get
            {
                // Same lazy, unsynchronized build-once pattern as PoiGroupKeys.
                if (_cats == null)
                {
                    // The 23 categories cover the same PoiGroup values as PoiGroupKeys, in the
                    // same order. Each pairs a group with a display label and passes true as its
                    // third argument.
                    _cats = new List<Category>();
                    _cats.Add(new Category(PoiGroup.Activity, "Activity", true));
                    _cats.Add(new Category(PoiGroup.Attraction, "Attraction", true));
                    _cats.Add(new Category(PoiGroup.Petrol, "Petrol", true));
                    _cats.Add(new Category(PoiGroup.AutoServices, "Auto Services", true));
                    _cats.Add(new Category(PoiGroup.Camping, "Camping", true));
                    _cats.Add(new Category(PoiGroup.CivilInfrastructure, "Civil Infrastructure", true));
                    _cats.Add(new Category(PoiGroup.CommercialIndustrial, "Commercial And Industrial", true));
                    _cats.Add(new Category(PoiGroup.EmergencyServices, "Emergency Services", true));
                    _cats.Add(new Category(PoiGroup.Entertainment, "Entertainment", true));
                    _cats.Add(new Category(PoiGroup.FoodDrink, "Food And Drink", true));
                    _cats.Add(new Category(PoiGroup.LandMark, "Landmark", true));
                    _cats.Add(new Category(PoiGroup.Lodging, "Lodging", true));
                    _cats.Add(new Category(PoiGroup.LodgingInfrastructure, "Lodging Infrastructure", true));
                    _cats.Add(new Category(PoiGroup.Bank, "Bank", true));
                    _cats.Add(new Category(PoiGroup.Places, "Places", true));
                    _cats.Add(new Category(PoiGroup.ProtectedAreas, "Protected Areas", true));
                    _cats.Add(new Category(PoiGroup.RoadMarker, "Road Marker", true));
                    _cats.Add(new Category(PoiGroup.ScenicRoutes, "Scenic Routes", true));
                    _cats.Add(new Category(PoiGroup.Services, "Services", true));
                    _cats.Add(new Category(PoiGroup.Shopping, "Shopping", true));
                    _cats.Add(new Category(PoiGroup.SpecialistServices, "Specialist Services", true));
                    _cats.Add(new Category(PoiGroup.TouristInformation, "Tourist Information", true));
                    _cats.Add(new Category(PoiGroup.PublicTransport, "Public Transport", true));
                }
                // Later reads return this same list, so additions or removals by a caller are
                // kept.
                return _cats;
            }
        }

        /// <summary>
        /// Passes the icon name straight to the render theme and returns its result as an untyped
        /// object.
        /// </summary>
        public object GetListIcon(string iconname)
        {
            return RenderthemeEx.GetStyleIconPoi(iconname);
        }


        /// <summary>
        /// Set once in the constructor from PoiManager; the private setter keeps outside code from
        /// replacing it.
        /// </summary>
        ViewModel _viewmodel;
        public ViewModel Viewmodel { get => _viewmodel; private set => _viewmodel = value; }




        /// <summary>
        /// Returns the given mark as is: no conversion or copy is made.
        /// </summary>
        public IMark ToWp(IMark poimark)
        {
            return poimark;
        }

        /// <summary>
        /// Fills three out values that the caller combines. The sql string is built without the
        /// where text, so the two are returned separately.
        /// </summary>
        public void GetQueryParams(string filter, out string tablename, out string where, out string sql)
        {
            // tablename must be assigned first, because C# forbids reading an out parameter before
            // it is set, and sql below reads it. For a filter such as Food, where becomes ` where
            // (jQA(""@categorylist,"","Food")) = 1 ` with spaces on both ends. Double quotes
            // inside the filter are doubled, so a"b is embedded as a""b and stays inside the
            // quoted argument. A null or empty filter yields an empty where.
            tablename = "A_INFO_SERVICES";
            where = string.IsNullOrEmpty(filter) ? "" : string.Format(" where ({0}) = 1 ", "jQA(\"\"@categorylist,\"\",\"" + filter.Replace("\"", "\"\"") + "\")");
            // Columns are renamed to the names the caller reads. GUID feeds both poiuid and idx,
            // and POITYPE feeds both iconname and symbol. cat_name calls jQA with an empty third
            // argument, and at most 100000 rows are returned.
            sql = "select GUID as poiuid, " +
                          "NAME as poiname, " +
                          "POITYPE as iconname, " +
                          "POITYPE as symbol, " +
                          "PHONEL as contacts, " +
                          "TYPECODE as categoryindex, " +
                          "STREET, " +
                          "CITY, " +
                          " COUNTRY, " +
                          "EXTRA1 as info1, " +
                          "jQA(\"\"@categorylist,\"\",\"\") as cat_name, " +
                          "WXGEOREFX as x, " +
                          "WYGEOREFY as y, " +
                          "guid as idx, " +
                          "rowwid as rowid " +
                          "from " + tablename + " LIMIT 100000"
                          ;


        }
    }
}
