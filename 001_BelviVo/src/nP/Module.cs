using LanraVia.DataProcessing;
using LanraVia.User;
using QvxUserShared.User;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace nP
{
    internal partial class Module
    {
        private static object firstText = "";
        private static object secondText = "";

        #region Module-Activation
        /// <summary>
        /// Get a license for the current software version.
        /// </summary>
        /// <param name="auth">authentification at the server</param>
        /// <param name="userid">the user the license is requested for</param>
        internal static async Task<int> GetLicense(Authentification auth, int userid)
        {
            // Authenticates before the client is created so the request carries the current
            // authentication.
            await auth.Auth();
            using (var client = auth.Client())
            {
                // get license for preview or work mode.
                using (var content = new StringContent(
                    string.Format("strSql0=acknowledgeSoftwareVersion '{0}', '{1}', '{2}'", userid, MainWindow.licensePreview ? "preview" : "work", (MainWindow.VersionString + "").Replace("'", "''"))
                    , Encoding.UTF8
                    , "application/x-www-form-urlencoded"
                    ))
                {
                    using (var resp = await client.PostAsync("query/ExecSql", content))
                    {
                        resp.EnsureSuccessStatusCode();
                        // The response body must be a bare integer, otherwise int.Parse throws to
                        // the caller.
                        return int.Parse(await resp.Content.ReadAsStringAsync());
                    }
                }
            }
        }

        internal static async Task AddActivatedPlugin(List<bJ> modules)
        {
            await ActivationBuffer.BufferActivation(MainWindow.activationdata.DeviceId, MainWindow.Username, modules);
        }

        /// <summary>
        /// collect the ids of all devices on which any of the modules is activated
        /// </summary>
        /// <param name="modules"></param>
        /// <returns>each device id once</returns>
        internal static List<int> GetDeviceIds(List<bJ> modules)
        {
            // Contains keeps each id once, in first-seen order; the search is linear, so cost
            // grows with ids times activations.
            List<int> deviceids = new List<int>();
            foreach (bJ m in modules)
            {
                foreach (N0v activation in m.Activations)
                {
                    if (!deviceids.Contains(activation.DeviceId))
                    {
                        deviceids.Add(activation.DeviceId);
                    }
                }
            }
            return deviceids;
        }
        #endregion Module-Activation

        #region Personal Dataset
        /// <summary>
        /// get the VPN data and the personal dataset from the server, and update the PersonalDataset of the MainWindow.
        /// </summary>
        /// <param name="personaldata"></param>
        /// <param name="context"></param>
        internal static async Task UpdateVpnData(WPC personaldata, object context)
        {
            var auth = QvBackgroundDataProcessor.Instance.Authentification;
            // Update launch: try to update the VPN data.
            try
            {
                // VPN
                string serialno = MainWindow.QvArticleNumber + "-" + MainWindow.QvSerialNumber;
                string minstring = "20";
                if (personaldata.Instance.OVPN_SIZE.Count > 0) minstring = personaldata.Instance.OVPN_SIZE[0].Name;
                
                // Refreshes only when the first OVPN_SIZE entry (default 20) is below
                // LastNetworkTime / LastNetworkBytes, an integer division that throws when
                // LastNetworkBytes is zero; the catch below then skips the VPN refresh.
                if (int.Parse(minstring) < personaldata.Instance.LastNetworkTime / personaldata.Instance.LastNetworkBytes)
                {
                    MainWindow.VpnData = await MainWindow.GetVpnData(auth, serialno);

                    if (MainWindow.VpnData != null)
                    {
                        // The cache is written to disk only when the configuration text changed,
                        // and VpnPrevData is replaced afterwards so the next comparison is against
                        // what was written.
                        if(MainWindow.VpnData.Get()!=MainWindow.VpnPrevData.Get())
                        {
                            await MainWindow.VpnWriteCacheToDisk();
                            MainWindow.VpnPrevData =new JsonConfig(MainWindow.VpnData.Get());
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignore
            }

            // Update launch: try to update the personal data set.
            try
            {
                // Read before the update so the old row drives the second query.
                DataRow personaldataset = MainWindow.PersonalDataset;

                // get the updated personal data set. We fill then this data set wth the data.
                DataTable userdata = new DataTable();
                userdata.Columns.Add("UserId", typeof(string));
                userdata.Columns.Add("DeviceId", typeof(string));
                userdata.Rows.Add(personaldata.Instance.UserId, "-1");
                // DeviceId "-1" is sent with the user id to request this user's info; the rows
                // come back in returntable.
                DataTable returntable = await MainWindow.ExecuteSelectApi(false, QSap1.GetContent(QSap1.QsType.__GarthxMobile_GetMyInfo.ToString(), userdata), sapversion: "v2");
                DataTable table = await MainWindow.ExecuteSelectApi(true, personaldataset);

                // update the main window; set the new personal data set.
                MainWindow.PersonalDataset = returntable.Rows[0];

                // update the personal data set (fill with data)
                await table.LoadFromQlikTable(MainWindow.PersonalDataset);
            }
            catch (Exception)
            {
                // ignore
            }
        }

        #endregion Personal Dataset
    }
}
