/*
 * An edition with fixed limits: up to 99 databases, 9 from both dqOc and OqOt, and the name
 * "beta". Its article number depends on the platform and is chosen once, at construction, by rXf.
 * Both EqO7 overloads accept any feature or string.
 */
namespace nP
{
    public class iPW : NP6
    {
        private readonly int maxCountDbs;
        private readonly int firstLimit;
        private readonly int secondLimit;
        private readonly string name;
        private readonly string articleNo;

        public iPW()
        {
            wqj.KAwEMz();
            maxCountDbs = 99;
            firstLimit = 9;
            secondLimit = 9;
            name = "beta";
            articleNo = rXf();
        }

        /// <summary>
        /// Static, so the same platform choice can be made without an instance. Android gets one
        /// string and every other platform gets another.
        /// </summary>
        public static string rXf()
        {
            if (LanraVia.PlatformDependant.IsAndroid)
            {
                return GqN.tDvw(7580);
            }
            return GqN.tDvw(7564);
        }

        public override int MaxCountDbs
        {
            get
            {
                return maxCountDbs;
            }
        }

        public override int dqOc()
        {
            return firstLimit;
        }

        public override int OqOt()
        {
            return secondLimit;
        }

        public override string Name
        {
            get
            {
                return name;
            }
        }

        public override string QvArticleNo
        {
            get
            {
                return articleNo;
            }
        }

        public override bool EqO7(string a)
        {
            return true;
        }

        public override bool EqO7(cPx a)
        {
            return true;
        }

        /// <summary>
        /// Example: with no licence from sqOG, the null formats as empty text and the result is
        /// "beta-edition ()".
        /// </summary>
        public override string ToString()
        {
            bJ licence = sqOG();
            return (Name + string.Format("-edition ({0})", (licence == null ? null : licence.EDG())));
        }
    }
}
