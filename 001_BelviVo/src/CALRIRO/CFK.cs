using QvxUserShared;
namespace CALRIRO
{
    /// <summary>
    /// Allows every article and feature, and its article number is empty.
    /// </summary>
    public class CFK : NF4
    {
        private readonly bFp edition;
        public override string Name => "";
        public override string QvArticleNo => "";
        public override bFp FPot() => edition;
        public override string ToString() => Name + string.Format(" [{0}]", wPuz().PCF());
        public override bool LPo1(string article) => true;
        public override bool LPo1(jF6 feature) => true;
        public CFK()
        {
            edition = bFp.BUSINESS;
        }
    }
}
