using QvxUserShared;
namespace CALRIRO
{
    /// <summary>
    /// Allows every article and feature, ignoring any restrictions of NF4.
    /// </summary>
    public class kFO : NF4
    {
        private readonly bFp edition;
        public override string Name => "QvAW +Projects";
        public override string QvArticleNo => "ExProjects";
        public override bFp FPot() => edition;
        public override string ToString() => Name + string.Format(" [{0}]", wPuz().PCF());
        public override bool LPo1(string article) => true;
        public override bool LPo1(jF6 feature) => true;
        public kFO()
        {
            edition = bFp._6ONLINE;
        }
    }
}
