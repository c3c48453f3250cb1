/*
 * Maps a licence object to a version object and lists the configured versions. PXe creates each
 * candidate version type in turn, keeps the first whose article number matches the licence's,
 * hands it the licence through GqOL, and otherwise returns the OEM config's None.
 */
using System;
using System.Collections.Generic;
using QvxInterfaces;
using BelviVo;
using LanraVia.Db;

namespace nP
{
    public class RPw
    {
        public delegate void kc4(kPu version);

        public RPw()
        {
            wqj.KAwEMz();
        }

        public static List<kPu> cXI()
        {
            return QvxApp.OemConfig.AllQvxVersions;
        }

        public static kPu PXe(object a)
        {
            if (a == null)
            {
                return (kPu)((cPQ)QvxApp.OemConfig).None;
            }
            List<Type> versionTypes = new List<Type>()
            {
                Type.GetTypeFromHandle(PqB.CAwEVU(33554566)),
                Type.GetTypeFromHandle(PqB.CAwEVU(33554569)),
                Type.GetTypeFromHandle(PqB.CAwEVU(33554573)),
                Type.GetTypeFromHandle(PqB.CAwEVU(33554570)),
                Type.GetTypeFromHandle(PqB.CAwEVU(33554571)),
                Type.GetTypeFromHandle(PqB.CAwEVU(33554572)),
                Type.GetTypeFromHandle(PqB.CAwEVU(33554568))
            };
            // Candidates are tried in list order, so the first matching type wins and the others
            // are discarded.
            foreach (Type versionType in versionTypes)
            {
                kPu version = Activator.CreateInstance(versionType) as kPu;
                if (BP0.XDq(version.QvArticleNo, ((bJ)a).QvArticleNo))
                {
                    version.GqOL((bJ)a);
                    return version;
                }
            }
            return (kPu)((cPQ)QvxApp.OemConfig).None;
        }

        /// <summary>
        /// Compares string forms with ordinal equality; a null on either side, even both, gives
        /// false.
        /// </summary>
        public static bool vXn(object a, object b)
        {
            if (a == null || b == null)
            {
                return false;
            }
            return a.ToString() == b.ToString();
        }
    }
}
