using System;
using System.Collections.Generic;
using System.Linq;
using QvxUserShared;
namespace CALRIRO
{
    /// <summary>
    /// Base edition that allows everything except the features listed below.
    /// </summary>
    public class iFr : KFk
    {
        private readonly string articleNo;
        private readonly bFp edition;
        private Xs module;
        private readonly List<string> blockedArticles;
        private readonly List<jF6> blockedFeatures;
        public string Name => "QvAW";
        public string QvArticleNo => articleNo;
        public string xPoP() => "";
        public bFp FPot() => edition;
        public Xs wPuz() => module;
        public void DPoH(Xs value)
        {
            module = value;
        }
        private List<string> BlockedArticles() => blockedArticles;
        /// <summary>
        /// Every article is allowed here, because the blocked-article list starts empty.
        /// </summary>
        public virtual bool LPo1(string article) => !BlockedArticles().Contains(article);
        private List<jF6> BlockedFeatures() => blockedFeatures;
        /// <summary>
        /// Checks only this instance's own list; the overloads are virtual so editions built on
        /// this one can allow more or less.
        /// </summary>
        public virtual bool LPo1(jF6 feature) => !BlockedFeatures().Contains(feature);
        public override string ToString() => Name;
        public iFr()
        {
            edition = bFp._1SEAT;
            blockedArticles = new List<string>();
            // Features withheld from this edition; any feature not named here is allowed.
            blockedFeatures = new List<jF6>
            {
            jF6.ExportOther,
            jF6.OnlinePoiLayer,
            jF6.WriteableDbs,
            jF6.EditInMap,
            jF6.PM,
            jF6.Search,
            jF6.Print,
            jF6.PlanningRts,
            jF6.Routing,
            jF6.GpsSendReceive,
            jF6.ImportGpx,
            jF6.ImportOther,
            jF6.MapExport,
            jF6.PlanningTrsWps,
            jF6.DownloadTours,
            jF6.DownloadMaps,
            jF6.GpsOnline,
            jF6.Navi,
            jF6.Live,
            jF6.Connections,
            jF6.Projects,
            jF6.MultiMapwindows,
            jF6.NetDrop,
            jF6.CalibrateMaps,
            jF6.QmvrCompiler,
            jF6.Multitracking,
            jF6.Roadbookeditor,
            jF6.ShapeFormat,
            jF6.Drawings,
            jF6.RouteOptimization,
            jF6.DemShader,
            jF6.QvPhoto
            };
        }
    }
}
