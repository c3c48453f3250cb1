/*
 * An edition that keeps iPW's limits and feature checks but has its own name and article number.
 * ToString gives the name, "-edition", and the licence's EDG text, or empty parentheses without a
 * licence.
 */
namespace nP
{
    public class ePj : iPW
    {
        private readonly string name;
        private readonly string articleNo;

        public ePj()
        {
            wqj.KAwEMz();
            name = GqN.tDvw(7670);
            articleNo = GqN.tDvw(5306);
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

        public override string ToString()
        {
            bJ licence = sqOG();
            return (Name + string.Format("-edition ({0})", (licence == null ? null : licence.EDG())));
        }
    }
}
