/*
 * Picks and describes licensed modules. WDS keeps one shared list of six module instances and
 * turns a license object into a module by matching article numbers. The classes below are module
 * variants, and each reports a name, an article number and a uDj kind, and answers which keys and
 * ADI features it allows. A caller hands a Dg to WDS.h18, which creates fresh instances of seven
 * types and returns the first whose QvArticleNo matches, with the Dg attached through qpMB. It
 * returns an sDq when nothing matches or the input is null. The ToString overrides of SDP, mDa and
 * zDl call Hk on whatever DpMY returns, so they rely on a Dg having been attached.
 */
using QvxUserShared;
using QvWpd;
using QvWpd.QvWeb;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SOLNOZO
{
    /// <summary>
    /// Static registry and factory. Its instance constructor and its static constructor both start
    /// with g3U.X6TCvz, as does every other constructor in this file.
    /// </summary>
    public class WDS
    {
        /// <summary>
        /// Filled once by the static constructor with one instance each of CDV, mDa, hDC, iD1, qDH
        /// and zDl, in that order. readonly fixes only the reference, so the list contents can
        /// still change.
        /// </summary>
        private static readonly List<fDc> modules;


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public static List<fDc> R1j()
        {
            // Hands out the shared list itself, not a copy, so an Add or Remove by one caller is
            // seen by every later caller.
            return modules;
        }

        /// <summary>
        /// Turns a license into a module. A non-null argument must be a Dg, otherwise the casts
        /// throw InvalidCastException. Each call creates new instances, separate from the objects
        /// in the shared modules list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static fDc h18(object a)
        {
            // Null input goes straight to the fallback module, which allows no key and no feature.
            if (a == null)
            {
                return new sDq();
            }
            // The seven candidate types are resolved from metadata tokens of this assembly's
            // module, and their order in the list is the match priority.
            Module module = typeof(WDS).Module;
            List<Type> types = new List<Type>
            {
                module.ResolveType(33554472),
                module.ResolveType(33554474),
                module.ResolveType(33554478),
                module.ResolveType(33554475),
                module.ResolveType(33554476),
                module.ResolveType(33554477),
                module.ResolveType(33554473)
            };
            foreach (Type type in types)
            {
                // Activator.CreateInstance needs each resolved type to have a public parameterless
                // constructor.
                fDc candidate = Activator.CreateInstance(type) as fDc;
                // The first candidate whose QvArticleNo agrees with the license's, as judged by
                // L2.YPR, wins. Later types are not tried, so if two types share an article
                // number, only the earlier one is ever returned.
                bool flag = L2.YPR(candidate.QvArticleNo, ((Dg)a).QvArticleNo);
                if (flag)
                {
                    // The license is attached before the module is returned, so DpMY and the
                    // ToString overrides that format it have a Dg to read.
                    candidate.qpMB((Dg)a);
                    return candidate;
                }
            }
            // No candidate matched, so the caller still gets a usable module instead of null.
            return new sDq();
        }


        /// <summary>
        /// Compares by text, and both arguments must be non-null, so two nulls give false. Values
        /// of different types can match: X1X(5, "5") is true because both ToString to "5". The
        /// string == used here is an ordinal, case-sensitive comparison.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool X1X(object a, object b)
        {
            return (a != null && b != null && a.ToString() == b.ToString());
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public WDS()
        {
            g3U.X6TCvz();
        }


        /// <summary>
        /// Runs once, before the first use of WDS. The list is built only after g3U.X6TCvz returns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static WDS()
        {
            g3U.X6TCvz();
            modules = new List<fDc>
            {
                new CDV(),
                new mDa(),
                new hDC(),
                new iD1(),
                new qDH(),
                new zDl()
            };
        }

    }

    /// <summary>
    /// Fallback module returned by h18. Both XpMQ overloads answer false for every input, so it
    /// grants no key and no feature. articleNo is never assigned and stays null, and kind is fixed
    /// to (uDj)1 by the constructor.
    /// </summary>
    public class sDq : fDc
    {
        private readonly string articleNo;
        private readonly uDj kind;
        /// <summary>
        /// Null until qpMB stores one. DpMY returns the same stored reference.
        /// </summary>
        private Dg license;
        private readonly List<string> excludedKeys;
        private readonly List<ADI> excludedFeatures;

        public string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return p31.wPlS(26132);
            }
        }

        public string QvArticleNo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.articleNo;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public string dpMn()
        {
            return p31.wPlS(26178);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public uDj qpMt()
        {
            return this.kind;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public Dg DpMY()
        {
            return this.license;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void qpMB(Dg a)
        {
            this.license = a;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        private List<string> ExcludedKeys()
        {
            return this.excludedKeys;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual bool XpMQ(string a)
        {
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        private List<ADI> ExcludedFeatures()
        {
            return this.excludedFeatures;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual bool XpMQ(ADI a)
        {
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return this.Name;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public sDq()
        {
            g3U.X6TCvz();
            this.kind = (uDj)1;
            this.excludedKeys = new List<string>();
            this.excludedFeatures = new List<ADI>();
        }

    }
    
    /// <summary>
    /// Restricted module. Any key is allowed, because nothing in this class adds to excludedKeys.
    /// Any ADI feature is allowed unless it appears in the 31-entry exclusion list set up by the
    /// constructor.
    /// </summary>
    public class vDL : fDc
    {
        private readonly string articleNo;
        private readonly uDj kind;
        private Dg license;
        private readonly List<string> excludedKeys;
        private readonly List<ADI> excludedFeatures;

        public string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return p31.wPlS(22300);
            }
        }

        public string QvArticleNo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.articleNo;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public string dpMn()
        {
            // Returns the same p31.wPlS(26178) text as sDq.dpMn.
            return p31.wPlS(26178);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public uDj qpMt()
        {
            return this.kind;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public Dg DpMY()
        {
            return this.license;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void qpMB(Dg a)
        {
            this.license = a;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        private List<string> ExcludedKeys()
        {
            return this.excludedKeys;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual bool XpMQ(string a)
        {
            // List.Contains uses default string equality, which is case-sensitive. While the list
            // is empty, every key, null included, returns true.
            return !this.ExcludedKeys().Contains(a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        private List<ADI> ExcludedFeatures()
        {
            return this.excludedFeatures;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual bool XpMQ(ADI a)
        {
            // Example: XpMQ(ADI.Print) is false because Print is in the exclusion list, while any
            // ADI value not in the list returns true.
            return !this.ExcludedFeatures().Contains(a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return this.Name;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public vDL()
        {
            g3U.X6TCvz();
            this.kind = (uDj)1;
            this.excludedKeys = new List<string>();
            // Order here does not matter, because the list is only searched with Contains.
            this.excludedFeatures = new List<ADI>
            {
                ADI.ExportOther,
                ADI.OnlinePoiLayer,
                ADI.WriteableDbs,
                ADI.EditInMap,
                ADI.PM,
                ADI.Search,
                ADI.Print,
                ADI.PlanningRts,
                ADI.Routing,
                ADI.GpsSendReceive,
                ADI.ImportGpx,
                ADI.ImportOther,
                ADI.MapExport,
                ADI.PlanningTrsWps,
                ADI.DownloadTours,
                ADI.DownloadMaps,
                ADI.GpsOnline,
                ADI.Navi,
                ADI.Live,
                ADI.Connections,
                ADI.Projects,
                ADI.MultiMapwindows,
                ADI.NetDrop,
                ADI.CalibrateMaps,
                ADI.QmvrCompiler,
                ADI.Multitracking,
                ADI.Roadbookeditor,
                ADI.ShapeFormat,
                ADI.Drawings,
                ADI.RouteOptimization,
                ADI.DemShader
            };
        }

    }
    
    /// <summary>
    /// CDV variant that can build its own Dg through XsP and ss1. Its Name and QvArticleNo are
    /// fixed p31.wPlS lookups.
    /// </summary>
    public class SDP : CDV
    {
        /// <summary>
        /// Nothing in SDP assigns this field, so qpMt returns default(uDj), the value 0, in place
        /// of whatever CDV would report.
        /// </summary>
        private readonly uDj kind;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public override uDj qpMt()
        {
            return this.kind;
        }

        /// <summary>
        /// Builds a single-use license record. Its article number is the same p31.wPlS(130) text
        /// that QvArticleNo returns. The serial puts the decimal digits of a between two fixed
        /// strings, and UsageDays is 25.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Dg XsP(int a, DateTime b)
        {
            Dg dg = new Dg();
            dg.QvArticleNo = p31.wPlS(130);
            dg.Serial = p31.wPlS(26220) + a.ToString() + p31.wPlS(26248);
            dg.Created = b;
            dg.MaxUsage = 1;
            dg.UsageDays = 25;
            // Throws once b plus 26 days has passed. DateTime.Now carries the time of day. With b
            // at midnight 25 days ago, the limit is the coming midnight and the call succeeds.
            // With b 26 days ago, the limit is this day's midnight, which has already passed, so
            // the call throws.
            if (b.AddDays((double)(dg.UsageDays + 1)) < DateTime.Now)
            {
                throw new Exception(p31.wPlS(26256));
            }
            return dg;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static SDP ss1()
        {
            // Passing DateTime.Today puts the limit 26 days ahead, so this call cannot reach the
            // exception.
            Dg dg = SDP.XsP(123, DateTime.Today);
            dg.ActivationStatus = User.ModuleActivationStatus.Activated;
            // license and dg refer to the same object, so the Activation set below lands on the Dg
            // that sdp receives.
            Dg license = dg;
            kX7 activation = new kX7();
            activation.Created = DateTime.Today;
            license.Activation = activation;
            SDP sdp = new SDP();
            // The Dg is attached only after its activation status and activation record are filled
            // in.
            sdp.qpMB(dg);
            return sdp;
        }

        public override string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return p31.wPlS(632);
            }
        }

        public override string QvArticleNo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return p31.wPlS(130);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Formats the result of Hk on the Dg from DpMY with the p31.wPlS(26412) pattern and
            // appends it to Name. mDa and zDl use the same pattern.
            string format = p31.wPlS(26412);
            string name = this.Name;
            Dg dg = this.DpMY();
            return name + string.Format(format, dg.Hk());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SDP()
        {
            g3U.X6TCvz();
        }

    }
    /// <summary>
    /// iD1 variant with kind (uDj)6 and article number p31.wPlS(52). One instance of it sits in
    /// WDS.modules.
    /// </summary>
    public class mDa : iD1
    {
        private readonly uDj kind;

        public override string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return p31.wPlS(21960);
            }
        }

        public override string QvArticleNo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return p31.wPlS(52);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public override uDj qpMt()
        {
            return this.kind;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            string format = p31.wPlS(26412);
            // Assigning this to an hDC variable compiles only because iD1 derives from hDC. Name
            // is an override, so the call still dispatches to mDa.Name.
            hDC module = this;
            string name = module.Name;
            Dg dg = this.DpMY();
            return name + string.Format(format, dg.Hk());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public mDa()
        {
            g3U.X6TCvz();
            this.kind = (uDj)6;
        }

    }
    
    /// <summary>
    /// Same shape as mDa. It differs only in its name text, its article number p31.wPlS(114) and
    /// its kind (uDj)7.
    /// </summary>
    public class zDl : iD1
    {
        private readonly uDj kind;

        public override string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return p31.wPlS(26428);
            }
        }

        public override string QvArticleNo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return p31.wPlS(114);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public override uDj qpMt()
        {
            return this.kind;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            string format = p31.wPlS(26412);
            // As in mDa, the hDC-typed reference still yields zDl.Name through virtual dispatch.
            hDC module = this;
            string name = module.Name;
            Dg dg = this.DpMY();
            return name + string.Format(format, dg.Hk());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public zDl()
        {
            g3U.X6TCvz();
            this.kind = (uDj)7;
        }
    }
}
