/*
 * The base notify connector add-in. Subclasses override its name, article number and category, and
 * its exclusion-based support checks serve any subclass that does not replace them.
 */
using System;
using System.Collections.Generic;

namespace CALRIRO
{
    public class NotifyConnectorPlugin : AbstractManager
    {
        public virtual string Name
        {
            get { return "Notify Device"; }
        }

        public virtual string QvArticleNo
        {
            get { return "63710"; }
        }

        public string Info
        {
            get { return string.Empty; }
        }

        public virtual eAddInCategory ACategory
        {
            get { return eAddInCategory.Base; }
        }

        public ServerInfo IOSServer { get; set; }

        /// <summary>
        /// Always empty here, so IsSupported(string) returns true for any platform.
        /// </summary>
        private readonly List<string> ACrossplatform = new List<string>();
        /// <summary>
        /// The five managers that IsSupported(eAddInManager) rejects. For example, Drawings gives
        /// false and Navi gives true.
        /// </summary>
        private readonly List<eAddInManager> APlatform = new List<eAddInManager>
        {
        eAddInManager.Multitracking,
        eAddInManager.Roadbookeditor,
        eAddInManager.ShapeFormat,
        eAddInManager.Drawings,
        eAddInManager.RouteOptimization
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
            // Returns only the name, without the server that the iOS subclass appends.
            return Name;
        }
    }
}
