using System;
using System.Linq;
using System.Threading.Tasks;
using ActivationStatus = QvxUserShared.User.ModuleActivationStatus;

namespace cq
{
    partial class ModuleLicensing
    {
        /// <summary>
        /// Activates the module with the given article number using a serial number.
        /// If the module is already part of the personal data, its status is returned.
        /// Otherwise the module is looked up by its serial number, activated and added to the personal data.
        /// </summary>
        /// <param name="qvarticleno"></param>
        /// <param name="serialno"></param>
        /// <param name="personaldata"></param>
        /// <returns>The activation status as text.</returns>
        public static async Task<string> ActivateModuleAsync(string qvarticleno, string serialno, PersonalData personaldata)
        {
            if (qvarticleno == QCu.rDrO(211248))
            {
                return QCu.rDrO(211264);
            }

            // Statuses are returned as the enum name, so callers compare against the
            // ActivationStatus member names.
            Func<ActivationStatus, string> mapStatus = a => a.ToString();

            // A module already listed in the personal data is never looked up, activated or added
            // again; Modules may be null here, giving no match.
            ModuleConfig currentModuleConfig = personaldata.Modules?.FirstOrDefault(d => d.QvArticleNo == qvarticleno);

            // The module is already known
            if (currentModuleConfig != null)
            {
                return mapStatus(currentModuleConfig.ActivationStatus);
            }

            // An empty article number returns Activated without looking anything up.
            if (StringUtil.IsEmpty(qvarticleno))
            {
                return mapStatus(ActivationStatus.Activated);
            }

            ModuleConfig moduleConfig = await GetModuleBySerialAsync(serialno);

            if (moduleConfig == null)
            {
                return mapStatus(ActivationStatus.ErrorUnknownSerialNo);
            }

            // The serial must belong to the requested article; otherwise nothing is activated or
            // stored.
            if (!StringUtil.AreEqual(moduleConfig.QvArticleNo, qvarticleno))
            {
                return mapStatus(ActivationStatus.ErrorArticleNoMismatch);
            }

            moduleConfig.Initialize();

            // Start the activation
            await ActivateSerialAsync(moduleConfig, personaldata.ClientId, personaldata.DeviceId);

            // Store runs before the status branches below, so it runs even when registration or
            // saving then fails.
            moduleConfig.OrderStatus = QCu.rDrO(5354);
            ModuleConfig.Store(personaldata);

            // The default status means activation produced no status, so the module is registered;
            // only a successful registration adds it to the personal data.
            if (moduleConfig.ActivationStatus == default(ActivationStatus))
            {
                bool ok = await RegisterModuleAsync(moduleConfig, personaldata.ClientId, personaldata.DeviceId, personaldata.Modules);
                if (ok)
                {
                    personaldata.Modules.Add(moduleConfig);
                    return mapStatus(ActivationStatus.Activated);
                }
                return mapStatus(ActivationStatus.ErrorDb);
            }

            // Available and Useless modules are saved under the user's client and added with the
            // id the service returns; other statuses are returned without adding the module.
            if (moduleConfig.ActivationStatus == ActivationStatus.Available || moduleConfig.ActivationStatus == ActivationStatus.Useless)
            {
                moduleConfig.ClientId = personaldata.ClientId;
                int id = await SaveModuleAsync(moduleConfig);
                moduleConfig.Id = id;
                personaldata.Modules.Add(moduleConfig);
            }

            return mapStatus(moduleConfig.ActivationStatus);
        }

        /// <summary>
        /// Stores data in DB.
        /// </summary>
        /// <param name="activation"></param>
        public static async Task<int> SaveActivationAsync(ModuleActivation activation)
        {
            string data = LanraVia.HelperX.SerialiseJsonStringFull(activation);
            int id = await PostDataAsync(QCu.rDrO(211292), data);
            // The id comes back from the service, so a new activation gets its assigned id here.
            activation.Id = id; // Update ID - in case activation is new
            return activation.Id;
        }

        /// <summary>
        /// Post data to a web service.
        /// </summary>
        /// <param name="data">String to post via HTTP ("POST" method)</param>
        /// <param name="query">Query part of query string.</param>
        /// <returns>The number returned by the service, or 0 if the request failed.</returns>
        private static async Task<int> PostAsync(string data, string query)
        {
            // The JSON is escaped so it can sit inside the form-encoded request body.
            string data2 = Uri.EscapeDataString(data);

            var content = string.Format(QCu.rDrO(211322), query, data2, ModuleLicensing.ServerKey);

            LanraVia.HelperWeb.DownloadResult a = await LanraVia.HelperWeb.DownloadAsyncPost(QCu.rDrO(211384), content, QCu.rDrO(211462));
            // A failed request yields 0 rather than an exception; a reply that is not an integer
            // throws with the reply text as message.
            if (!a.IsOk)
            {
                return 0;
            }
            else if (a.Result.Contains(QCu.rDrO(211532)))
            {
                throw new Exception(a.Result);
            }
            else if (int.TryParse(a.Result, out var result))
            {
                return result;
            }
            else
            {
                throw new Exception(a.Result);
            }
        }
    }
}
