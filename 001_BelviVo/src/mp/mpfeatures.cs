/*
 * Models product editions as classes that answer whether a module name or a dpI feature is
 * allowed, and report an edition code, display name, article number and license key.
 * StandardEdition is the root of a chain: StandardUpgradeEdition derives from it and FullEdition
 * from that, each with its own private edition code returned through an overridden CcOZ.
 * BasicEdition stands apart as a sibling under xpe with its own larger block list. A caller sets
 * the license key with pcOf before calling ToString on BasicEdition or FullEdition, since those
 * dereference the key without a null check.
 */
using System.Collections.Generic;

namespace mp
{
    /// <summary>
    /// Allows every module and feature by overriding both XcOD overloads, while inheriting the
    /// license key storage from StandardEdition.
    /// </summary>
    public class FullEdition : StandardUpgradeEdition
    {
        /// <summary>
        /// Hides the base classes' private fields of the same name, so CcOZ on a FullEdition yields
        /// 7 even though the base constructors also stored 4 and 3 in their own copies.
        /// </summary>
        private readonly QpM editionType;
        public override string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return B6X.rmQz(31376);
            }
        }
        public override string QvArticleNo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return B6X.rmQz(4682);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public override QpM CcOZ()
        {
            return editionType;
        }
        /// <summary>
        /// Reads the inherited license key through CcO3, so pcOf must have been called first or
        /// this throws when calling yg on null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Concat(Name, string.Format(B6X.rmQz(31360), CcO3().yg()));
        }
        /// <summary>
        /// Returns true for any name; the blocked lists built by the StandardEdition constructor
        /// still exist but are never consulted on this path.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool XcOD(string a)
        {
            return true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool XcOD(dpI a)
        {
            return true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FullEdition()
        {
            A6T.UDGQfz();
            editionType = (QpM)7;
        }
    }
    /// <summary>
    /// Keeps its own key, code and block lists rather than deriving from StandardEdition, so
    /// changes to the standard block list do not reach it.
    /// </summary>
    public class BasicEdition : xpe
    {
        private readonly QpM editionType;
        private k0 licenseKey;
        /// <summary>
        /// Starts empty and is never filled here, so XcOD(string) returns true for every module
        /// name, null included, since List.Contains accepts null.
        /// </summary>
        private readonly List<string> blockedModules;
        /// <summary>
        /// Checked by a linear Contains scan on each XcOD(dpI) call; with 22 entries, for example,
        /// dpI.Navi gives false and any unlisted value gives true.
        /// </summary>
        private readonly List<dpI> blockedFeatures;
        public string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return B6X.rmQz(26628);
            }
        }
        public string QvArticleNo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return B6X.rmQz(4588);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public string scOL()
        {
            return B6X.rmQz(31126);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public QpM CcOZ()
        {
            return editionType;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public k0 CcO3()
        {
            return licenseKey;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void pcOf(k0 a)
        {
            licenseKey = a;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual bool XcOD(string a)
        {
            return !blockedModules.Contains(a);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual bool XcOD(dpI a)
        {
            return !blockedFeatures.Contains(a);
        }
        /// <summary>
        /// Needs a key set through pcOf beforehand; unlike StandardUpgradeEdition this calls yg
        /// without a null-conditional.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Concat(Name, string.Format(B6X.rmQz(31360), CcO3().yg()));
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BasicEdition()
        {
            A6T.UDGQfz();
            // The list below is a superset of the five features StandardEdition blocks, adding 17
            // more.
            editionType = (QpM)2;
            blockedModules = new List<string>();
            blockedFeatures = new List<dpI>
            {
                dpI.ImportOther,
                dpI.MapExport,
                dpI.OnlinePoiLayer,
                dpI.PlanningTrsWps,
                dpI.DownloadTours,
                dpI.DownloadMaps,
                dpI.GpsOnline,
                dpI.Navi,
                dpI.Live,
                dpI.Connections,
                dpI.Projects,
                dpI.MultiMapwindows,
                dpI.NetDrop,
                dpI.CalibrateMaps,
                dpI.QmvrCompiler,
                dpI.Multitracking,
                dpI.Roadbookeditor,
                dpI.ShapeFormat,
                dpI.Drawings,
                dpI.RouteOptimization,
                dpI.DemShader,
                dpI.QvPhoto
            };
        }
    }
    /// <summary>
    /// Inherits the five-feature block list and both XcOD checks unchanged from StandardEdition;
    /// only the code, article number and string form differ.
    /// </summary>
    public class StandardUpgradeEdition : StandardEdition
    {
        private readonly QpM editionType;
        /// <summary>
        /// Uses the same lookup key as StandardEdition.Name, so the two editions share a display
        /// name and are told apart by ToString and QvArticleNo.
        /// </summary>
        public override string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return B6X.rmQz(26542);
            }
        }
        public override string QvArticleNo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return B6X.rmQz(4604);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public override QpM CcOZ()
        {
            return editionType;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The null-conditional passes null to Format when no key is set, which formats as
            // empty text instead of throwing.
            return string.Concat(Name, string.Format(B6X.rmQz(31360), (object)CcO3()?.yg()));
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StandardUpgradeEdition()
        {
            A6T.UDGQfz();
            // Stored in this class's own field; StandardEdition's constructor has already put 3 in
            // its private copy, which the override of CcOZ bypasses.
            editionType = (QpM)4;
        }
    }
    /// <summary>
    /// Root of the upgrade chain; its private state is reached by subclasses only through CcO3,
    /// pcOf and the virtual members.
    /// </summary>
    public class StandardEdition : xpe
    {
        private readonly QpM editionType;
        private k0 licenseKey;
        private readonly List<string> blockedModules;
        private readonly List<dpI> blockedFeatures;
        public virtual string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return B6X.rmQz(26542);
            }
        }
        public virtual string QvArticleNo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return B6X.rmQz(4864);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public string scOL()
        {
            return B6X.rmQz(31126);
        }
        /// <summary>
        /// Virtual so each subclass returns its own private code; non-virtual access to the field
        /// here would always give 3.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public virtual QpM CcOZ()
        {
            return editionType;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public k0 CcO3()
        {
            return licenseKey;
        }
        /// <summary>
        /// Replaces any earlier key; the field is the single key storage for the whole chain, since
        /// subclasses declare none.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void pcOf(k0 a)
        {
            licenseKey = a;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual bool XcOD(string a)
        {
            return !blockedModules.Contains(a);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual bool XcOD(dpI a)
        {
            return !blockedFeatures.Contains(a);
        }
        /// <summary>
        /// Dispatches to the overridden Name, so a subclass that does not override ToString still
        /// prints its own name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return Name;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StandardEdition()
        {
            A6T.UDGQfz();
            editionType = (QpM)3;
            blockedModules = new List<string>();
            // Built even for subclasses that ignore it, such as FullEdition; the list is readonly
            // but its contents could still be changed by code holding the reference.
            blockedFeatures = new List<dpI>
            {
                dpI.Multitracking,
                dpI.Roadbookeditor,
                dpI.ShapeFormat,
                dpI.Drawings,
                dpI.RouteOptimization
            };
        }
    }
}
