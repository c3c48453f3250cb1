/*
 * Runs account operations asynchronously and brackets each one with EtE(true) and EtE(false),
 * invoking itD and calling Oh2 just before the closing call. RefreshAsync passes bhb() and hhc()
 * to jqQ.C0u. Lh2 queries jqQ.p04 once for each serial/article pair and gathers the results as
 * lines. Gh2 decodes an activation code and, only when its user ID matches the account manager's
 * code, rebuilds the stored module list with one activation per module and marks the account
 * verified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace cq
{
    public partial class QNE
    {
        public async Task RefreshAsync()
        {
            // The true/false pair around the awaited work marks the span it runs in, and the false
            // call comes last, after itD and Oh2.
            EtE?.Invoke(true);
            await jqQ.C0u(bhb(), hhc());
            itD?.Invoke();
            Oh2();
            EtE?.Invoke(false);
        }


        /// <summary>
        /// Zu jedem Paar aus Seriennummer und Artikelnummer die Rückmeldung holen
        /// </summary>
        /// <param name="serialsarticles"></param>
        /// <returns></returns>
        public async Task<string> Lh2(List<System.Tuple<string, string>> serialsarticles)
        {
            EtE?.Invoke(true);
            string errors = "";
            foreach (var serialnumber in serialsarticles)
            {
                // Each pair's result is appended as its own line through the ref parameter, in
                // list order; an empty list leaves errors as "" but still runs the steps below.
                LanraVia.HelperX.AddLine(ref errors, (await jqQ.p04(serialnumber.Item1, serialnumber.Item2, bhb())).ToString());
            }

            fn.m8(bhb());
            itD?.Invoke();
            Oh2();
            EtE?.Invoke(false);
            return errors;
        }


        /// <summary>
        /// Aktivierungscode @activationcode64 auswerten und Module übernehmen
        /// </summary>
        /// <param name="activationcode64"></param>
        /// <returns></returns>
        public async Task<string> Gh2(string activationcode64)
        {
            string errors = "";
            var user = hqN.qDs(activationcode64);
            var usersAccountManager = BelviVo.QvxApp.AccountManager;

            #region UserID

            // On a mismatch the else branch returns the QCu.rDrO(212072) text without changing
            // account data or invoking EtE, itD or Oh2.
            if (user.ID == usersAccountManager.hhc().Code)
            {
                EtE?.Invoke(true);

                #region DeviceID

                usersAccountManager.bhb().DeviceId = user.DeviceId;

                #endregion

                //Update User Data
                usersAccountManager.bhb().ClientId = user.ClientId;

                //Update Modulobjects
                usersAccountManager.bhb().Modules = new List<fn>();
                // Modules was just replaced by a new list, so earlier entries are dropped and the
                // result holds exactly one entry per decoded module.
                foreach (var modul in user.Modules)
                {
                    //QNEModul erstellen
                    #region

                    var qNEModul = new fn()
                    {
                        QvArticleNo = modul.ArticleNr,
                        Serial = modul.SerialNr,
                        UsageDays = modul.UsageDays,
                        OrderStatus = QCu.rDrO(5374),
                        Created = DateTime.Today,
                        MaxUsage = 1
                    };

                    // Id reads Activations.Count before the Add below, so it equals the position
                    // this activation takes in that list.
                    yfv activation = new yfv()
                    {
                        Created = qNEModul.Created,
                        ModuleId = qNEModul.Id,
                        ClientId = usersAccountManager.bhb().ClientId,
                        DeviceId = usersAccountManager.bhb().DeviceId,
                        Id = qNEModul.Activations.Count,
                        Status = 0
                    };
                    qNEModul.Activations.Add(activation);

                    #endregion

                    //QNEModule der lokalen Liste hinzufügen
                    usersAccountManager.bhb().Modules.Add(qNEModul);

                    //Hinzugefügte Modul Info für Rückmeldung
                    LanraVia.HelperX.AddToString(ref errors, QCu.rDrO(8772), qNEModul.QvArticleNo);
                }

                fn.m8(bhb());

                //Authentification erfolgreich verifiziert
                usersAccountManager.bhb().Verified = true;
                // Verified and DateLastVerified are set only after the module list is rebuilt;
                // this timestamp keeps the time of day, while Created uses DateTime.Today.
                usersAccountManager.bhb().DateLastVerified = DateTime.Now;

                itD?.Invoke();
                Oh2();
                EtE?.Invoke(false);
                return errors;
            }
            else
            {
                errors = QCu.rDrO(212072);
                return errors;
            }

            #endregion
        }
    }
}
