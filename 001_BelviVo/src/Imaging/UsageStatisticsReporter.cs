/*
 * Reports usage events in the background. An event is dropped if its message is blank, if
 * statistics are off and it is not Essential, or if there is no active session. Otherwise its
 * fields become a DeviceRecord, which is serialised to JSON and written through ActivationService.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using LanraVia;

using BelviVo;

namespace Imaging {
    public class UsageStatisticsReporter {
        /// <summary>
        /// The numbering restarts at each explicit value: nd2003 is 10001, Essential is 1000 and
        /// AppStart is 1001. The number is stored in UiElement.
        /// </summary>
        public enum UsageEventKind { Undefined, General, 
            nd1=10000,nd2003,nd2010, nd2013, nd2050,

            nd3050=20998,
            nd5050 ,
            nd9002, nd9005, nd9050, Anonymous=999, Essential=1000,
            AppStart, AppStop, Button, ButtonClick, Call, Check, DialogShown, Feature, LogMenuItemClick, LogMessageBox, LogUserActivity, MapAdd, MapRemove

        };


        public static void SendUsageReport(UsageEventKind kind, object message, int value = 0, string details = "") {

            // The message must be a string or null; null and whitespace-only text return here.
            if (string.IsNullOrWhiteSpace((string)message)) return;
            if (QvxApp.Settings.General.SendUsageStatistics == false) {
                if (kind != UsageEventKind.Essential) {
                    return;
                } else {
                    // Essential events are still sent when the user opts out, but under the
                    // Anonymous kind.
                    kind = UsageEventKind.Anonymous;
                }
            }
            var rt = QvxApp.AccountManager?.GetActiveSession();

            if (rt == null) {
                return;
            }
            string text = (string)message;
            // Runs without being awaited, and any failure is caught and ignored, so the caller
            // never sees an error.
            Task.Run(async () => {
                try {
                    DeviceRecord t = new DeviceRecord {
                        DeviceId = rt.DeviceId,
                        UiElement = (int)kind,
                        Info1 = LanraVia.HelperX.Filter_09azAZ(text, false, false),
                        Info2 = LanraVia.HelperX.Filter_09azAZ(details, false, false),
                        Int1 = value
                    };

                    var content = LanraVia.HelperX.SerialiseJsonString<DeviceRecord>(t, false, Formatting.Indented, DefaultValueHandling.Ignore);

                    await ActivationService.WriteDataAsync("E", content);
                } catch (Exception) {

                }
            });

        }

    }
}
