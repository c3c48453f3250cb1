/*
 * Describes a routing profile as a masked set of engine and vehicle option flags, together with a
 * router database name, optional truck data, extra option bits and a few run-time values that XML
 * serialization skips. Each constructor stores the flags through the masking Flags setter and then
 * runs CheckValid, which fills in a default engine and a default Truck. Later changes made through
 * Flags or SetFlag are masked but not checked again. The Is properties, ToString, Hint and
 * EngineWiki read the flags through HelperX.IsFlagSet or the engine mask, and the text members
 * take the first match in a fixed order.
 */
using LanraVia.Localization;
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace LanraVia.Navi.Profiles
{
    /// <summary>
    /// IncludeEgineInToString, declared just below, is static. Switching it changes ToString, and
    /// through it Hint, for every profile at once.
    /// </summary>
    public class Profile
    {
        //settings
        public static bool IncludeEgineInToString = true;

        /// <summary>
        /// The setter stores the caller's list reference. EqualsFull compares it with ==, so two
        /// distinct lists holding the same values do not match.
        /// </summary>
        private List<double> _blocked;

        /// <summary>
        /// Null unless a constructor or the setter supplies one. CheckValid creates a default only
        /// for the truck vehicle.
        /// </summary>
        private Truck _truck;

        //other field
        private OptionFlags _flags;
        /// <summary>
        /// IsOk requires this to be non-empty for the engines behind IsQmr and IsTelogis.
        /// </summary>
        private string _routerDb;
        private MoreOptionFlags _moreOptions;
        private bool _qmrContracted;
        private bool _quickCalc;
        private double _currentCourse;

        /// <summary>
        /// This getter, like DefaultProfile and NoProfile below, builds a new Profile on every read
        /// through the OptionFlags constructor. Callers can change the result without affecting any
        /// other profile.
        /// </summary>
        public static Profile CreateOffroadProfile
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return new Profile(OptionFlags.EngineOffroad | OptionFlags.VehicleShortest);
            }
        }

        
        public static Profile DefaultProfile
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return new Profile(OptionFlags.EngineOnroadBing | OptionFlags.VehicleFastest);
            }
        }

        
        public static Profile NoProfile
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The new profile still passes through CheckValid, which replaces the flags
                // whenever no bit under EngineMask remains.
                return new Profile(OptionFlags.EngineNone);
            }
        }

        /// <summary>
        /// Public parameterless constructor, as XmlSerializer requires. It chains to the
        /// OptionFlags constructor, so masking and CheckValid still run.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Profile():this(OptionFlags.EngineNone)
        {
        }


        public List<double> Blocked
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _blocked;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _blocked = value;
            }
        }

        public Truck Truck
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _truck;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _truck = value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Profile(OptionFlags flags)
        {
            // Flags is assigned first because CheckValid reads Engine and Vehicle from the masked
            // value.
            Flags = flags;
            CheckValid();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Profile(int flags)
        {
            // The cast accepts any int, and the Flags setter drops every bit outside the kept
            // masks.
            Flags = (OptionFlags)flags;
            CheckValid();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Profile(OptionFlags flags, string qmrfile)
        {
            Flags = flags;
            RouterDb = qmrfile;
            CheckValid();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Profile(int flags, string qmrfile, Truck truck)
        {
            Flags = (OptionFlags)flags;
            RouterDb = qmrfile;
            // Truck is assigned before CheckValid so that a supplied truck is kept. A default is
            // created only when null is passed for the truck vehicle. In the opposite order, the
            // null would overwrite the default.
            Truck = truck;
            CheckValid();
        }

        /// <summary>
        /// Runs only from the constructors. Example: flags holding only vehicle bits give Engine ==
        /// 0, so the whole value, vehicle bits included, is replaced by EngineOffroad |
        /// VehicleShortest. The truck check then sees that new vehicle.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CheckValid()
        {
            if (Engine == 0)
            {
                Flags = OptionFlags.EngineOffroad | OptionFlags.VehicleShortest;
            }
            // Vehicle must equal VehicleTruck exactly. If another bit under VehicleMask is also
            // set, no default Truck is created.
            if ((Vehicle == OptionFlags.VehicleTruck) && (this.Truck == null))
            {
                this.Truck = new Truck();
            }
        }

        public OptionFlags Flags
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _flags;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Keeps only the bits under EngineMask, VehicleMask and EngineOSRM. Every write,
                // including the |= in SetFlag, drops anything else without notice, and nothing
                // here runs CheckValid again.
                _flags = value &
                (OptionFlags.EngineMask | OptionFlags.VehicleMask
                | OptionFlags.EngineOSRM);
            }
        }

        public string RouterDb
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _routerDb;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _routerDb = value;
            }
        }

        //not serialized, but internally we can use
        public OptionFlags Engine
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // CheckValid tests this masked value against zero, and EngineWiki matches it
                // exactly.
                return Flags & OptionFlags.EngineMask;
            }
        }

        public MoreOptionFlags MoreOptions
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Stored without masking and left out of Equals. HasOption and ClearOption act on
                // it.
                return _moreOptions;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _moreOptions = value;
            }
        }

        //not serialized, but internally we can use
        public OptionFlags Vehicle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // CheckValid compares this masked value exactly, and Equals combines it with
                // Engine.
                return Flags & OptionFlags.VehicleMask;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool HasFlag(OptionFlags flag)
        {

            // Delegates to HelperX.IsFlagSet on the int values. The Is properties,
            // NeedInternetForRecalc, ToString and Hint all test bits through here.
            bool flagSet = HelperX.IsFlagSet((int)Flags, (int)flag);
            return flagSet;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool HasOption(MoreOptionFlags flag)
        {
            // Enum.HasFlag is true only when every bit of flag is set in MoreOptions, and it is
            // true for a zero flag.
            return MoreOptions.HasFlag(flag);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ClearOption(MoreOptionFlags flag)
        {
            // Reassigns MoreOptions with the value HelperX.FlagClear computes from the current
            // options and the given flag.
            MoreOptions = (MoreOptionFlags)HelperX.FlagClear((int)MoreOptions, (int)flag);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetFlag(OptionFlags flag)
        {
            // Goes through the masking Flags setter, so a bit outside the kept masks is lost. No
            // default engine or Truck is added.
            Flags |= flag;
        }

        public bool IsRoadbook
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return HasFlag(OptionFlags.EngineRoadbook);
            }
        }

        public bool IsOffroad
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return HasFlag(OptionFlags.EngineOffroad);
            }
        }

        public bool IsQmr
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return HasFlag(OptionFlags.EngineOnroadQMR);
            }
        }

        public bool IsTelogis
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return HasFlag(OptionFlags.EngineOnroadTelogis);
            }
        }

        public bool HasRouterDb
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // These are the two engines whose RouterDb must be non-empty for IsOk to pass.
                return IsQmr || IsTelogis;
            }
        }

        public bool IsOnroad
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Derived by exclusion: any profile that is neither offroad nor roadbook counts as
                // onroad.
                return (!IsOffroad) && (!IsRoadbook);
            }
        }

        public bool IsWalking
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return HasFlag(OptionFlags.VehicleWalking) || HasFlag(OptionFlags.VehicleHiking);
            }
        }

        public bool IsBicycle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return HasFlag(OptionFlags.VehicleBicycle) || HasFlag(OptionFlags.VehicleMoutainbike) || HasFlag(OptionFlags.VehicleRacebike);
            }
        }

        public bool IsNotMotorized
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Covers the two walking and three bicycle vehicle flags tested above.
                return IsWalking || IsBicycle;
            }
        }

        
        public bool IsTruck
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Both bits must be set, so a truck vehicle on any other engine is not IsTruck.
                return HasFlag(OptionFlags.EngineTomTom) && HasFlag(OptionFlags.VehicleTruck);
            }
        }
                

        public bool NeedInternetForRecalc
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // True when any of these four engine flags is set. Other engines, including
                // offroad and roadbook, report false.
                return HasFlag(OptionFlags.EngineOnroadGoogle) || HasFlag(OptionFlags.EngineGraphhopper) ||
                       HasFlag(OptionFlags.EngineTomTom) || HasFlag(OptionFlags.EngineOnroadBing);
            }
        }

        /// <summary>
        /// XmlIgnore keeps this value and the next two run-time values out of the XML. Equals and
        /// EqualsFull ignore them as well.
        /// </summary>
        [XmlIgnore]
        public bool QmrContracted
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _qmrContracted;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _qmrContracted = value;
            }
        }

        //when doing an async (quick) calc on the device
        [XmlIgnore]
        public bool QuickCalc
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _quickCalc;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _quickCalc = value;
            }
        }

        [XmlIgnore]
        public double CurrentCourse
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _currentCourse;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _currentCourse = value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool EqualsFull(Profile other)
        {
            if (other == null) return false;
            // Compares the full masked Flags, including EngineOSRM, along with MoreOptions and
            // RouterDb by value. Blocked is compared by reference, and Truck is not compared.
            return Flags == other.Flags && MoreOptions == other.MoreOptions &&
                   RouterDb == other.RouterDb && Blocked == other.Blocked;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            Profile other = obj as Profile;
            if (other == null) return false;
            // Only bits under VehicleMask and EngineMask count. Two profiles that differ only in
            // MoreOptions, Truck, Blocked or a flag bit outside both masks still compare equal.
            int thisFlags = (int)Vehicle | (int)Engine;
            var otherFlags = other.Vehicle | other.Engine;
            bool flagequals = thisFlags == (int)otherFlags;
            // RouterDb uses string ==, so a null name and an empty name differ here, even though
            // IsOk rejects both.
            return flagequals && RouterDb == other.RouterDb;
        }


        /// <summary>
        /// The out reason is assigned on every path. Example: an IsQmr profile whose RouterDb is
        /// empty returns false with "RouterDb==null", while an IsTelogis profile gets "db is null".
        /// Success sets the reason to an empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsOk(Profile profile, out string reasonifnot)
        {
            if (profile == null)
            {
                reasonifnot = "profile is null";
                return false;
            }

            // Other engines pass without any RouterDb check.
            if (profile.IsQmr)
            {
                if (string.IsNullOrEmpty(profile.RouterDb))
                {
                    reasonifnot = "RouterDb==null";
                    return false;
                }
            }

            if (profile.IsTelogis)
            {
                if (string.IsNullOrEmpty(profile.RouterDb))
                {
                    reasonifnot = "db is null";
                    return false;
                }
            }

            reasonifnot = "";
            return true;
        }

        /// <summary>
        /// Builds the display text in three steps. It takes an engine label from the first matching
        /// engine test, then a vehicle label from the first matching vehicle test plus a fastest or
        /// shortest suffix, then joins them according to IncludeEgineInToString.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Both labels stay empty when nothing matches, and the join below relies on that.
            string engine = "";
            string vehicle = "";

            //engine
            if (IsOffroad)
                engine = AppResources.NaviLineofsight;
            else if (IsRoadbook)
                engine = "Roadbook";
            else if (HasFlag(OptionFlags.EngineOnroadGoogle))
                engine = "Google";
            else if (HasFlag(OptionFlags.EngineOnroadBing))
                engine = "Bing";
            else if (HasFlag(OptionFlags.EngineOnroadTelogis))
                engine = "Telogis";
            else if (HasFlag(OptionFlags.EngineOnroadMicrosoft))
                engine = "Microsoft";
            else if (HasFlag(OptionFlags.EngineOnroadQMR))
                engine = "QMR";
            else if (HasFlag(OptionFlags.EngineGraphhopper))
                engine = "Graphhopper";
            else if (HasFlag(OptionFlags.EngineTomTom))
                engine = "TomTom";
            else if (HasFlag(OptionFlags.EngineOSRM))
                engine = "OSRM";
            else if (HasFlag(OptionFlags.EngineNone))
                engine = "None";

            //vehicle
            string[] vhs = AppResources.NaviOptions.Split('|');
            // vhs must hold at least five '|'-separated parts from AppResources.NaviOptions; fewer
            // parts throw IndexOutOfRangeException. As used below, index 0 is the shortest suffix,
            // 1 the fastest suffix, 2 car, 3 walk and 4 bicycle. On ERX the car entry is replaced
            // with the motorcycle text.
            if (PlatformDependant.IsERX) vhs[2] = AppResources.Motorcycle; //o forma speciala pentru ERX
            if (HasFlag(OptionFlags.VehicleWalking)) //ATENTIE: acesta e mai sus decat shortest/fatest citit mai jos !!!
                vehicle = vhs[3]; //Walk
            else if (HasFlag(OptionFlags.VehicleBicycle))
                vehicle = vhs[4]; //Bicycle
            else if (HasFlag(OptionFlags.Vehicle4x4))
                vehicle = "4x4";
            else if (HasFlag(OptionFlags.VehicleCar))
                vehicle = vhs[2];
            else if (HasFlag(OptionFlags.VehicleMotorcycle))
                vehicle = AppResources.Motorcycle;
            else if (HasFlag(OptionFlags.VehicleMotorcycleCurvy))
                vehicle = OptionFlags.VehicleMotorcycleCurvy.LocalizeEnum();
            else if (HasFlag(OptionFlags.VehicleSmallTruck))
                vehicle = OptionFlags.VehicleSmallTruck.LocalizeEnum();
            else if (HasFlag(OptionFlags.VehicleTruck))
                vehicle = OptionFlags.VehicleTruck.LocalizeEnum();
            else if (HasFlag(OptionFlags.VehicleMoutainbike))
                vehicle = OptionFlags.VehicleMoutainbike.LocalizeEnum();
            else if (HasFlag(OptionFlags.VehicleRacebike))
                vehicle = OptionFlags.VehicleRacebike.LocalizeEnum();
            else if (HasFlag(OptionFlags.VehicleScooter))
                vehicle = OptionFlags.VehicleScooter.LocalizeEnum();
            else if (HasFlag(OptionFlags.VehicleHiking))
                vehicle = OptionFlags.VehicleHiking.LocalizeEnum();
            else if (HasFlag(OptionFlags.VehiclePublic))
                vehicle = OptionFlags.VehiclePublic.LocalizeEnum();

            // Fastest wins when both flags are set. The suffix is added through
            // HelperX.AddToString with a space separator, even when no vehicle text was chosen.
            if (HasFlag(OptionFlags.VehicleFastest))
                HelperX.AddToString(ref vehicle, " ", vhs[1]);
            else if (HasFlag(OptionFlags.VehicleShortest))
                HelperX.AddToString(ref vehicle, " ", vhs[0]);

            //Compunem formatul final
            string s;
            // Example: car plus fastest with the setting on gives the engine label, a space, then
            // vhs[2] extended with vhs[1]. Trim removes the space when the engine label is empty.
            if (vehicle == "")
                s = engine; //Numai motor, pentru aia facuta aceasta optiune
            else if (!IncludeEgineInToString)
                s = vehicle;
            else
                s = (engine + " " + vehicle).Trim();

            // The marker is added after the join, so it appears in every form, including
            // engine-only text.
            if (this.QmrContracted)
                s = s + " prn";

            return s;
        }

        public string Hint
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Starts from ToString, so IncludeEgineInToString and the QmrContracted marker
                // affect the hint too.
                string head = ToString();
                string foot;
                // Checked in its own order, with hiking before walking. Car, motorcycle, 4x4 and
                // any unlisted vehicle return the head alone, with no colon.
                if (HasFlag(OptionFlags.VehicleMotorcycleCurvy))
                    foot = AppResources.ProfileHintVehicleMotorcycleCurvy;
                else if (HasFlag(OptionFlags.VehicleSmallTruck))
                    foot = AppResources.ProfileHintVehicleSmallTruck;
                else if (HasFlag(OptionFlags.VehicleTruck))
                    foot = AppResources.ProfileHintVehicleTruck;
                else if (HasFlag(OptionFlags.VehicleMoutainbike))
                    foot = AppResources.ProfileHintVehicleMoutainbike;
                else if (HasFlag(OptionFlags.VehicleRacebike))
                    foot = AppResources.ProfileHintVehicleRacebike;
                else if (HasFlag(OptionFlags.VehicleScooter))
                    foot = AppResources.ProfileHintVehicleScooter;
                else if (HasFlag(OptionFlags.VehicleHiking))
                    foot = AppResources.ProfileHintVehicleHiking;
                else if (HasFlag(OptionFlags.VehicleWalking))
                    foot = AppResources.ProfileHintVehicleWalking;
                else if (HasFlag(OptionFlags.VehicleBicycle))
                    foot = AppResources.ProfileHintVehicleBicycle;
                else if (HasFlag(OptionFlags.VehiclePublic))
                    foot = "public transport";
                else return head;
                // Example: a hiking profile yields its ToString text, then ": ", then the hiking
                // hint resource.
                return (head + ": " + foot);
            }
        }

        public string EngineWiki
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                string url0 = "https://wiki.navigation.example/eng/";

                // Matches the masked engine value exactly. A value with several engine bits set,
                // or an unlisted engine such as roadbook, falls to default and gets only the base
                // address.
                switch (Engine)
                {
                    case OptionFlags.EngineGraphhopper:
                        return url0 + "graphoper";
                    case OptionFlags.EngineOffroad:
                        return url0 + "line-of-sight-engine";
                    case OptionFlags.EngineOnroadGoogle:
                        return url0 + "google-engine";
                    case OptionFlags.EngineOnroadTelogis:
                        return url0 + "avis";
                    case OptionFlags.EngineOnroadQMR:
                        return url0 + "marouter";
                    case OptionFlags.EngineOnroadBing:
                        return url0 + "bing";
                    case OptionFlags.EngineTomTom:
                        return url0 + "tomtom";
                    case OptionFlags.EngineOnroadMicrosoft:
                        return url0 + "microsoft";
                    default:
                        return url0;
                }
            }
        }
    }
}
