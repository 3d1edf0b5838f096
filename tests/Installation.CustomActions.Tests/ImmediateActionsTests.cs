/*
 * Tests immediate custom actions that read and set session properties, feature states and machine
 * registry keys, each with its own TestPackage. Package lines of the form "feature <name> <state>
 * <state>" declare a feature. Lines of the form NAME=value set properties. Registry keys a test
 * creates are removed in finally blocks, so a failed assertion does not leave them for other
 * tests.
 */
using System;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using Xunit;

namespace Installation.CustomActions.Tests
{
    public class ImmediateActionsTests
    {
        [Fact]
        public void SetFeatureRequestedStateActionSetsTheNamedFeatureOrFailsForAMissingOne()
        {
            // Declares a Dlp feature and names it as the target, with Absent as the state to
            // request.
            using (var package = new TestPackage("feature Dlp Local Local", "TARGET_FEATURE_NAME=Dlp", "REQUESTED_STATE=Absent"))
            {
                Assert.Equal(ActionResult.Success, CustomActions.SetFeatureRequestedStateAction(package.Session));
                Assert.Equal(InstallState.Absent, package.Session.Features["Dlp"].RequestState);

                package.Session["TARGET_FEATURE_NAME"] = "Antispam";
                var exception = Assert.Throws<InvalidOperationException>(() => CustomActions.SetFeatureRequestedStateAction(package.Session));
                Assert.Equal("Target feature Antispam is missing.", exception.Message);
            }
        }

        /// <summary>
        /// Only the first state of the Dlp feature line varies: Local gives "1" and Absent gives
        /// "0".
        /// </summary>
        [Theory]
        [InlineData("Local", "1")]
        [InlineData("Absent", "0")]
        public void DetectIfDlpInstalledForUpgradeWarningMessageActionTellsWhetherDlpIsInstalled(string dlpState, string expected)
        {
            using (var package = new TestPackage("feature Dlp " + dlpState + " Local"))
            {
                Assert.Equal(ActionResult.Success, CustomActions.DetectIfDlpInstalledForUpgradeWarningMessageAction(package.Session));
                Assert.Equal(expected, package["IS_DLP_INSTALLED_IN_ORGANIZATION"]);
            }
        }

        [Fact]
        public void WarnIfServerComponentsNotInstallableActionWarnsOnceForEachOldExchangeOnANewInstallation()
        {
            using (var package = new TestPackage())
            {
                // With no old Exchange keys present, the action succeeds and writes no message.
                Assert.Equal(ActionResult.Success, CustomActions.WarnIfServerComponentsNotInstallableAction(package.Session));
                Assert.Empty(package.Messages);

                // Only the existence of the keys matters, so the returned handles are closed at
                // once.
                Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Exchange\v8.0").Close();
                Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\ExchangeServer\v14").Close();
                try
                {
                    Assert.Equal(ActionResult.Success, CustomActions.WarnIfServerComponentsNotInstallableAction(package.Session));
                    // One warning per old Exchange key, in order: the 2007 one first, then 2010.
                    Assert.Equal(2, package.Messages.Count);
                    Assert.Contains("2007", package.Messages[0]);
                    Assert.Contains("2010", package.Messages[1]);

                    package.Session["Installed"] = "00:00:00";
                    CustomActions.WarnIfServerComponentsNotInstallableAction(package.Session);
                    Assert.Equal(2, package.Messages.Count);
                }
                finally
                {
                    Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Exchange\v8.0");
                    Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\ExchangeServer\v14");
                }
            }
        }

        [Fact]
        public void CheckIsUpgradeAllowedActionStopsAnUpgradeWithoutExchangeWhenTheServiceIsInstalled()
        {
            // The Service feature is installed and an upgrade is detected, but no Exchange
            // properties are set. The action must stop with UserExit and exactly one error
            // message.
            using (var package = new TestPackage("feature Service Local Local", "SERVICE_FEATURE_NAME=Service", "WIX_UPGRADE_DETECTED={11111111-2222-3333-4444-555555555555}"))
            {
                Assert.Equal(ActionResult.UserExit, CustomActions.CheckIsUpgradeAllowedAction(package.Session));
                Assert.Single(package.Messages);
                Assert.StartsWith("Error: ", package.Messages[0]);

                package.Session["MSEXCHANGE_VERSION"] = "Exchange2016";
                package.Session["MSEXCHANGE_INSTALLEDROLES"] = "MailboxRole";
                // Once Exchange version and role are present, the upgrade passes and adds no
                // further message.
                Assert.Equal(ActionResult.Success, CustomActions.CheckIsUpgradeAllowedAction(package.Session));
                Assert.Single(package.Messages);
            }
        }

        [Fact]
        public void IsElevationRequiredActionFollowsTheUacFlagAndTheElevation()
        {
            const string policies = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System";
            using (var package = new TestPackage())
            using (var key = Registry.LocalMachine.CreateSubKey(policies))
            {
                try
                {
                    key.SetValue("EnableLUA", 1, RegistryValueKind.DWord);
                    Assert.Equal(ActionResult.Success, CustomActions.IsElevationRequiredAction(package.Session));
                    // With UAC on, elevation is required except when the test runs as "root".
                    Assert.Equal(Environment.UserName == "root" ? "0" : "1", package["ELEVATION_REQUIRED"]);

                    key.SetValue("EnableLUA", 0, RegistryValueKind.DWord);
                    package.Session["ELEVATION_REQUIRED"] = "1";
                    CustomActions.IsElevationRequiredAction(package.Session);
                    Assert.Equal("0", package["ELEVATION_REQUIRED"]);
                }
                finally
                {
                    Registry.LocalMachine.DeleteSubKeyTree(policies);
                }
            }
        }

        /// <summary>
        /// The rows cover a local instance through ".", this machine's name (filled in below), and
        /// a remote host with an instance. A local server leaves the account type changeable as
        /// Custom. A remote server disables the change and sets NetworkService.
        /// IS_REMOTE_SQL_SERVER_ACTION_EXECUTED is "1" either way.
        /// </summary>
        [Theory]
        [InlineData(@".\SQLEXPRESS", "0", "Custom")]
        [InlineData("MACHINE", "0", "Custom")]
        [InlineData(@"sql-remote.example.test\INSTANCE", "1", "NetworkService")]
        public void IsRemoteSqlServerActionTellsALocalServerFromARemoteOne(string sqlServer, string accountTypeChangeDisabled, string accountType)
        {
            using (var package = new TestPackage("SQL_SERVER=" + sqlServer.Replace("MACHINE", Environment.MachineName)))
            {
                Assert.Equal(ActionResult.Success, CustomActions.IsRemoteSqlServerAction(package.Session));
                Assert.Equal(accountTypeChangeDisabled, package["CHANGE_ACCOUNT_USER_TYPE_DISABLED"]);
                Assert.Equal(accountType, package["SERVICE_ACCOUNT_TYPE"]);
                Assert.Equal("1", package["IS_REMOTE_SQL_SERVER_ACTION_EXECUTED"]);
            }
        }
    }
}
