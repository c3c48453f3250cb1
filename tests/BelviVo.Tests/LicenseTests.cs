using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Imaging;
using QvxUserShared.User;
using Xunit;

namespace BelviVo.Tests
{
    public class LicenseTests
    {
        [Fact]
        public void AModuleIsRefusedWithoutALicenceAndATrialOnlyForItsDays()
        {
            var session = new ClientActivation { Modules = new List<ModuleLicense>() };
            Assert.Equal(ModuleUsageAllowed.NoLicenseForModuleFound, ModuleLicenseChecker.GetModuleUsageAllowed("13916", session, new BasicEdition2(), true));

            // A trial article, ordered and activated 10 days ago for 30 days.
            var trial = new ModuleLicense
            {
                QvArticleNo = "13916",
                Created = DateTime.Today.AddDays(-10),
                UsageDays = 30,
                ActivationStatus = ModuleActivationStatus.Activated,
            };
            session.Modules.Add(trial);
            Assert.True(trial.IsTrialArticle());
            Assert.True(trial.CanUse());
            Assert.Equal(ModuleUsageAllowed.Yes, ModuleLicenseChecker.GetModuleUsageAllowed("13916", session, new TrialEdition(), true));
            // The edition without a licence still refuses what the trial covers.
            Assert.Equal(ModuleUsageAllowed.DeniedByActualVersion, ModuleLicenseChecker.GetModuleUsageAllowed("13916", session, new BasicEdition2(), true));

            // Not activated on this device: refused.
            trial.ActivationStatus = ModuleActivationStatus.NotActivated;
            Assert.Equal(ModuleUsageAllowed.ModuleNotActivated, ModuleLicenseChecker.GetModuleUsageAllowed("13916", session, new TrialEdition(), true));

            // Past its days the trial is no licence at all.
            trial.ActivationStatus = ModuleActivationStatus.Activated;
            trial.Created = DateTime.Today.AddDays(-31);
            Assert.False(trial.CanActivate());
            Assert.Equal(ModuleUsageAllowed.NoLicenseForModuleFound, ModuleLicenseChecker.GetModuleUsageAllowed("13916", session, new TrialEdition(), true));
        }

        [Fact]
        public void AnOrdinaryVerifiedCustomerIsNoTester()
        {
            // With no stored licence the manager starts a session of this device on its own thread.
            var manager = new LicenseManager(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            Assert.True(SpinWait.SpinUntil(() => manager.GetActiveSession() != null, 10000));

            // The account server verifies the customer, as an activation does.
            var session = manager.GetActiveSession();
            session.ClientId = 4711;
            session.Verified = true;

            // No tester: no override after a refusal, no unlimited map export, no simulator.
            Assert.False(manager.HasValidSession());
        }
    }
}
