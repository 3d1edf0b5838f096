/*
 * Checks what the aggregated save action writes for the deferred actions. Each test builds a test
 * package from property and feature lines, runs the action and reads back the serialized
 * properties. Save adds the lines every case shares, checks that all five action properties get
 * the same string and that it survives a round trip, kills the token holder process the properties
 * name, and checks the shared values. The uninstall test first stores database and identity
 * configuration in the install folder, so it can show that the action reads them from there rather
 * than from the session.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Enterprise.Common;
using Enterprise.Configuration.Subsets.DeploymentInformation;
using Enterprise.Configuration.Subsets.Updates;
using Enterprise.Installation.CustomActions;
using Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;
using Xunit;
using static Installation.CustomActions.Tests.TestEnvironment;

namespace Installation.CustomActions.Tests
{
    public class ActionPropertiesTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own empty folder,
        /// which Save passes as INSTALLDIR.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        [Fact]
        public void SaveGivesEveryAggregatedActionTheInstallationFromTheSession()
        {
            // Each feature line gives a name and two states, and only features whose last state is
            // Local are installing, so Dlp is left out and AvVsapi is reported as
            // AntivirusMailbox. SERVICE_ACCOUNT_TYPE=Custom makes the account print as
            // Domain\UserName, here RENVILIA\svc.
            var properties = Save(
                "feature Antispam Absent Local", "feature AvVsapi Absent Local", "feature Dlp Absent Absent", "SQL_SERVER=sql1",
                "DATABASE_NAME=Db", "ISINBVTSESSION=1", "SERVICE_ACCOUNT_TYPE=Custom", @"SERVICE_ACCOUNT_NAME=RENVILIA\svc");

            Assert.Equal(InstallationMode.Install, properties.InstallationMode);
            // ISINBVTSESSION=1 gives True, while KeepConfigurationAndDatabaseAfterUninstall is
            // False because no property sets it.
            Assert.Equal(
                @"Antispam, AntivirusMailbox sql1 Db sql1 Db True False RENVILIA\svc",
                string.Join(" ", properties.InstallingFeatures, properties.SqlServer, properties.DatabaseName, properties.DatabaseConnectionParameters.ServerName,
                    properties.ConnectionDataForDatabaseCreation.DatabaseName, properties.IsInBvtSession, properties.KeepConfigurationAndDatabaseAfterUninstall, properties.ServiceAccount));
        }

        [Fact]
        public void SaveGivesAnUninstallTheInstalledFeaturesAndTheStoredDatabase()
        {
            // It is captured inside the Run callback so that the assertion can compare against the
            // identifier that was actually stored.
            var identifier = Guid.Empty;
            Run(environment =>
            {
                var configuration = environment.CreateConfigurationManager(_folder);
                // The properties are set through dynamic, and the object is cast back to the
                // interface so that it can be saved.
                dynamic database = environment.SubsetTypeManager.CreateObject<IBackendDatabaseConfiguration2>();
                database.SqlServerName = "sql2";
                database.DatabaseName = "Db2";
                database.FailoverPartner = "sql3";
                configuration.Save((IBackendDatabaseConfiguration2)database);
                // The loaded identity is saved, so the identifier the action reads from the folder
                // is the same one captured here.
                var identity = configuration.Load<IInstallationIdentitySubset>();
                configuration.Save(identity);
                identifier = identity.InstallationIdentifier;
            });

            // Installed=1 with REMOVE=ALL makes the mode Uninstall and lists the features whose
            // first state is Local, with Antivirus shown as AntivirusTransport. SQL_SERVER=sql1
            // loses to the stored sql2, Db2 and failover sql3.
            var properties = Save(
                "feature Antispam Local Absent", "feature Antivirus Local Absent", "feature AvVsapi Absent Absent", "Installed=1",
                "REMOVE=ALL", "SQL_SERVER=sql1", "KEEPCONFIGURATIONANDDATABASEAFTERUNINSTALL=1");

            Assert.Equal(
                "Uninstall Antispam, AntivirusTransport sql2 Db2 sql3 False True " + identifier,
                string.Join(" ", properties.InstallationMode, properties.InstallingFeatures, properties.SqlServer, properties.DatabaseName,
                    properties.FailoverServerName, properties.IsInBvtSession, properties.KeepConfigurationAndDatabaseAfterUninstall, properties.InstallationIdentifier));
        }

        private RenviliaActionProperties Save(params string[] lines)
        {
            // The appended lines feed the shared assertions below. ProductLanguage=1031 comes back
            // as culture de-DE, ProductVersion as InstallingVersion and INSTALLDIR as
            // InstallationPath.
            using (var package = new TestPackage(lines.Concat(new[]
            {
                "ProductVersion=4.2.0.0", "ProductLanguage=1031", "INSTALLDIR=" + _folder, "MSEXCHANGE_VERSION=Exchange2016",
                "MSEXCHANGE_INSTALLEDROLES=HubTransportRole, MailboxRole"
            }).ToArray()))
            {
                Assert.Equal(ActionResult.Success, CustomActions.RenviliaSaveAggregatedActionPropertiesAction(package.Session));
                var data = package["InstallInitializeActions"];
                // The x64 action property and both finalize action properties must each hold
                // exactly the string written for InstallInitializeActions.
                Assert.All(
                    "InstallInitializeActionsX64 InstallFinalizeActionsBeforeServiceStart InstallFinalizeActionsBeforeServiceStartX64 InstallFinalizeActionsAfterServiceStart".Split(' '),
                    action => Assert.Equal(data, package[action]));
                var properties = ActionPropertiesSerializer.Deserialize<RenviliaActionProperties>(data);
                // Serializing the result again must reproduce the input, so the round trip loses
                // nothing.
                Assert.Equal(data, ActionPropertiesSerializer.Serialize(properties));
                // GetProcessById throws when no process has that id, so this also shows that the
                // holder is running. It is killed and awaited so that it does not outlive the
                // test.
                using (var holder = Process.GetProcessById(properties.InstallingUserTokenHolderPid))
                {
                    holder.Kill();
                    holder.WaitForExit();
                }

                Assert.Equal(
                    "Exchange2016 HubTransportRole, MailboxRole de-DE 4.2.0.0 " + _folder + " " + HostAndDomainEnvironment.FullMachineName,
                    string.Join(" ", properties.ExchangeServerVersionAndRoles.Version, properties.ExchangeServerVersionAndRoles.Roles, properties.Culture,
                        properties.InstallingVersion, properties.InstallationPath, properties.ExchangeServerIdentity));
                // Only the S-1- prefix is asserted, and the rest of the SID is left open.
                Assert.StartsWith("S-1-", properties.InstallingUserSid);
                return properties;
            }
        }
    }
}
