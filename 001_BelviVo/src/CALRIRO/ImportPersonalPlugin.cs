/*
 * A desktop add-in with a fixed display name and article number, plus an IOSServer setting that
 * appears in its text form. Both support checks work by exclusion. A platform string is supported
 * unless ACrossplatform holds it, and a manager is supported unless APlatform lists it.
 */
using System;
using System.Collections.Generic;

namespace CALRIRO
{
    public class ImportPersonalPlugin : AbstractManager
    { 
        public string Name
        {
            get { return "Import Donut path"; }
        }

        public string QvArticleNo
        {
            get { return "73778"; }
        }

        public string Info
        {
            get { return string.Empty; }
        }

        public eAddInCategory ACategory
        {
            get { return eAddInCategory.Desktop; }
        }
    
        public ServerInfo IOSServer { get; set; }

        /// <summary>
        /// Created empty and never filled within this class, so IsSupported(string) returns true
        /// for every platform string.
        /// </summary>
        private readonly List<string> ACrossplatform = new List<string>();
        /// <summary>
        /// The managers this add-in rejects. For example, IsSupported(eAddInManager.Navi) returns
        /// false, while any manager missing from this list returns true.
        /// </summary>
        private readonly List<eAddInManager> APlatform = new List<eAddInManager>
        {
        eAddInManager.ImportOther,
        eAddInManager.MapExport,
        eAddInManager.OnlinePoiLayer,
        eAddInManager.PlanningTrsWps,
        eAddInManager.DownloadTours,
        eAddInManager.DownloadMaps,
        eAddInManager.GpsOnline,
        eAddInManager.Navi,
        eAddInManager.Live,
        eAddInManager.Connections,
        eAddInManager.Projects,
        eAddInManager.MultiMapwindows,
        eAddInManager.NetDrop,
        eAddInManager.CalibrateMaps,
        eAddInManager.QmvrCompiler,
        eAddInManager.Multitracking,
        eAddInManager.Roadbookeditor,
        eAddInManager.ShapeFormat,
        eAddInManager.Drawings,
        eAddInManager.RouteOptimization,
        eAddInManager.DemShader,
        eAddInManager.QvPhoto
        };

        public virtual bool IsSupported(string platform)
        {
            return !ACrossplatform.Contains(platform);
        }

        public virtual bool IsSupported(eAddInManager manager)
        {
            return !APlatform.Contains(manager);
        }

        public override string ToString()
        {
            // IOSServer is dereferenced without a null check, so it must be set before ToString is
            // called.
            return Name + string.Format(" ({0})", IOSServer.AServer);
        }
    }
}
