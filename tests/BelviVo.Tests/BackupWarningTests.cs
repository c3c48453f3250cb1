using System;
using Xunit;

// QvxApp.Settings is one static that several test classes set when they find it empty, so a class
// running beside this one could swap the settings between its set-up and the rule's read: the
// tests of this project run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelviVo.Tests
{
    public class BackupWarningTests
    {
        [Fact]
        public void ClosingStartsTheBackupCountAndDoesNotPromptBeforeTheDaysHavePassed()
        {
            // The program loads its settings into QvxApp.Settings at start; the main window's
            // Closing handler then asks ShouldPromptBackup whether to warn about a missing backup.
            QvxApp.Settings = new BelviVo.Settings.Settings();
            var xplorer = QvxApp.Settings.XPlorer;
            xplorer.BackupWarningDays = 3;

            // No backup recorded yet: the count starts now, no prompt.
            BackupTools.ShouldPromptBackup(out bool cancel);
            Assert.False(cancel);
            Assert.True((DateTime.Now - xplorer.LastBackup).TotalMinutes < 1);

            // A backup two days old with a three day limit: still no prompt (a prompt would
            // open a message box, which has no platform here).
            xplorer.LastBackup = DateTime.Now.AddDays(-2);
            BackupTools.ShouldPromptBackup(out cancel);
            Assert.False(cancel);
        }
    }
}
