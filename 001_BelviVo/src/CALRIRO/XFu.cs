using QvxUserShared;
using System;
using System.Collections.Generic;
using System.Linq;
namespace CALRIRO
{
    /// <summary>
    /// Maps a stored licence module to its edition object and keeps the shared list of known
    /// editions.
    /// </summary>
    public class XFu
    {
        private static readonly List<KFk> features;
        /// <summary>
        /// Returns the same list instance on every call, so a caller that changes it changes it for
        /// all callers.
        /// </summary>
        public static List<KFk> DXd() => features;
        /// <summary>
        /// A null module or an unmatched article number gives pF0, which allows nothing. A non-null
        /// module that is not an Xs throws on the cast.
        /// </summary>
        public static KFk pXM(object module)
        {
            if (module == null)
            {
                return new pF0();
            }
            // A fresh instance of each candidate is built on every call. The first candidate in
            // this order whose article number equals the module's wins. uFS is tried here but is
            // not in the shared list.
            if ((from type in new List<Type>
            {
            typeof(vF8),
            typeof(kFO),
            typeof(GFi),
            typeof(NF4),
            typeof(uFX),
            typeof(CFK),
            typeof(uFS)
            }
                 select Activator.CreateInstance(type) as KFk).FirstOrDefault((KFk candidate) => candidate.QvArticleNo == ((Xs)module).QvArticleNo) is KFk feature)
            {
                feature.DPoH((Xs)module);
                return feature;
            }
            return new pF0();
        }
        public static bool IXg(object first, object second)
        {
            if (first == null)
            {
                return false;
            }
            if (second == null)
            {
                return false;
            }
            // Compares by string form, so objects of different types with equal text count as
            // equal.
            return first.ToString() == second.ToString();
        }
        public XFu()
        {
        }
        static XFu()
        {
            features = new List<KFk>
            {
            new vF8(),
            new kFO(),
            new GFi(),
            new NF4(),
            new uFX(),
            new CFK()
            };
        }
    }
}
