namespace cq
{
    using System;
    using LanraVia.Diagnose;
    using LanraVia.Localization;
    using BelviVo;

    public partial class QNE
    {
        /// <summary>
        /// Marks the helper busy, runs the preparation step and then connects the current device.
        /// Failures other than a missing internet connection are logged.
        /// </summary>
        private async void RunStartup()
        {
            // Skips when already started, already running, or when hqN.vDK() holds.
            if (Otr || xt7 || hqN.vDK())
            {
                return;
            }

            try
            {
                xt7 = true;
                await oh1();
                // Set only after preparation succeeds, so a failure in oh1 leaves the step
                // eligible to run again.
                Otr = true;
                if (VhW())
                {
                    await jqQ.J0O(bhb().DeviceId, true);
                    EN1.ltT();
                }
                else
                {
                    await jqQ.J0O(bhb().DeviceId, false);
                }
            }
            catch (Exception ex)
            {
                // A missing connection is detected by comparing message text, so it depends on the
                // localized resource string matching exactly.
                if (ex.Message != AppResources.TextNoInternet)
                {
                    QvxApp.Diagnose.AddEvent(QCu.rDrO(212186), EventType.Error, ex.Message, false);
                }
            }
            finally
            {
                // Cleared on every exit path, including failures, so a later call can retry; Otr
                // stays set once preparation has finished, which blocks repeat runs.
                xt7 = false;
            }
        }
    }
}
