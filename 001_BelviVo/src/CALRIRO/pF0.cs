using QvxUserShared;
using System.Collections.Generic;
namespace CALRIRO
{
    /// <summary>
    /// Fallback edition used when no module matches; every article and feature check answers false.
    /// </summary>
    public class pF0 : KFk
    {
        private readonly string articleNo;
        private readonly bFp edition;
        private Xs module;
        private readonly List<string> blockedArticles;
        private readonly List<jF6> blockedFeatures;
        /// <summary>
        /// The empty blocked lists are never consulted, because both LPo1 overloads return false
        /// outright.
        /// </summary>
        public string Name => "UserShared:NoFeature";
        public string QvArticleNo => articleNo;
        public string xPoP() => "";
        public bFp FPot() => edition;
        public Xs wPuz() => module;
        public void DPoH(Xs value)
        {
            module = value;
        }
        private List<string> BlockedArticles() => blockedArticles;
        public virtual bool LPo1(string article) => false;
        private List<jF6> BlockedFeatures() => blockedFeatures;
        public virtual bool LPo1(jF6 feature) => false;
        public override string ToString() => Name;
        public pF0()
        {
            edition = bFp._1SEAT;
            blockedArticles = new List<string>();
            blockedFeatures = new List<jF6>();
        }
    }
}
