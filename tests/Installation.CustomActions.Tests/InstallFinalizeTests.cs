/*
 * Tests the deferred finalize actions of the installer by running them against sessions opened
 * from property lines, with environment variables pointed into a temporary folder made for each
 * test. The constructor saves the old values of the variables, then points them at a directory
 * file in LDIF form, an SQL root, the folder itself and an event log location, and puts StubsBin
 * first on PATH. Dispose restores the variables, deletes the registry keys the actions create,
 * kills the process recorded by Package and removes the folder. Package runs the action that saves
 * aggregated properties, and RunDeferred reads those back through CustomActionData, so Package
 * must come before any RunDeferred call.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BackupServices.ClientFacade.Properties;
using Enterprise.Common.DatabaseAccess;
using Enterprise.Configuration.Logging;
using Enterprise.Installation.CustomActions;
using Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using Xunit;
using static Installation.CustomActions.Tests.TestEnvironment;

namespace Installation.CustomActions.Tests
{
    public class InstallFinalizeTests : IDisposable
    {
        /// <summary>
        /// HKLM paths that the actions write and that Dispose deletes.
        /// </summary>
        private const string Services = @"SYSTEM\CurrentControlSet\Services\";
        private const string SessionManager = @"SYSTEM\CurrentControlSet\Control\Session Manager";
        private const string SnapIn = @"SOFTWARE\Microsoft\MMC\SnapIns\FX:{ccf061c4-b4b1-405f-9af6-e04741f5e7e3}";
        /// <summary>
        /// The constructor's values array and _previous match these by index, and index 0, PATH, is
        /// prepended to rather than replaced.
        /// </summary>
        private static readonly string[] Variables = { "PATH", "RENVILIA_DIRECTORY", "RENVILIA_SQL_ROOT", "RENVILIA_EXCHANGE_ROOT", "MONO_EVENTLOG_TYPE" };
        /// <summary>
        /// Service keys whose Performance subkeys the first test expects; Dispose also deletes
        /// them.
        /// </summary>
        private static readonly string[] Categories = { "Renvilia Mailbox Antivirus", "Renvilia Transport Antivirus", "Renvilia Antispam" };
        /// <summary>
        /// Creates &lt;temp&gt;/&lt;guid&gt;/sql/SQL1 in one call and keeps the &lt;guid&gt; folder
        /// two levels up, so the SQL root and the SQL1 server folder exist before the constructor
        /// body runs.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "sql/SQL1")).Parent.Parent.FullName;
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the values before
        /// they are overwritten; an unset variable is kept as null, and restoring null removes it
        /// again.
        /// </summary>
        private readonly string[] _previous = Variables.Select(Environment.GetEnvironmentVariable).ToArray();
        /// <summary>
        /// Zero until Package records the process id read from the saved properties.
        /// </summary>
        private int _holderPid;

        public InstallFinalizeTests()
        {
            // values[i] goes to Variables[i]; for example PATH becomes StubsBin, the path
            // separator, then the old PATH.
            var values = new[] { StubsBin + Path.PathSeparator + _previous[0], _folder + "/directory.ldif", _folder + "/sql", _folder, "local:" + _folder + "/eventlog" };
            for (var i = 0; i < Variables.Length; i++)
            {
                Environment.SetEnvironmentVariable(Variables[i], values[i]);
            }
            // Seeds a domain, a Users container, the service account svc, the current user with a
            // known SID and a Services container, which the first test later finds referenced by
            // the entries the actions add.
            File.WriteAllText(values[1], "dn: DC=test\nobjectClass: domainDNS\n\ndn: CN=Users,DC=test\n\ndn: CN=svc,CN=Users,DC=test\nsAMAccountName: svc\n\ndn: CN=me,CN=Users,DC=test\nobjectSid: S-1-5-21-7-1001\nsAMAccountName: " + Environment.UserName + "\n\ndn: CN=Services,CN=Configuration,DC=test\n");
            // An empty log with this name that the first test expects to find under Install/logs
            // after finalize.
            File.WriteAllText(_folder + "/MSI1A2B.LOG", "");
        }

        public void Dispose()
        {
            for (var i = 0; i < Variables.Length; i++)
            {
                Environment.SetEnvironmentVariable(Variables[i], _previous[i]);
            }
            // Deletes the key of each category and of the watchdog, plus the Kerberos, snap-in and
            // session manager keys; false makes a key that was never created no error.
            foreach (var key in Categories.Concat(new[] { "RenviliaWatchdog" }).Select(name => Services + name).Concat(new[] { @"SECURITY\Kerberos", SnapIn, SessionManager }))
            {
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }
            Process.GetProcessById(_holderPid).Kill();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void InstallFinalizeActionsBeforeServiceStartConfiguresAFreshInstallAndThenUpgradesIt()
        {
            // First pass: a fresh install, with no upgrade properties.
            using (var package = Package())
            {
                // Both variants run in turn, each reading its own CustomActionData from the
                // property named after it.
                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallFinalizeActionsBeforeServiceStart, InstallRunMode.Scheduled));
                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallFinalizeActionsBeforeServiceStartX64, InstallRunMode.Scheduled));
                Assert.True(EventLog.SourceExists("KSCM8"));
                // CustomActionData now holds what the X64 variant received, so this is the
                // identifier that run used.
                var id = ActionPropertiesSerializer.Deserialize<RenviliaActionProperties>(package["CustomActionData"]).InstallationIdentifier;
                Assert.Contains(id.ToString(), File.ReadAllText(_folder + "/Install/Configuration/IInstallationIdentitySubset.xml"));
                Assert.Contains("<DatabaseName>Renvilia</DatabaseName>", File.ReadAllText(_folder + "/Install/Configuration/IBackendDatabaseConfiguration2.xml"));
                Assert.Equal(1, Sql<int>("SELECT COUNT(*) FROM ProductVersion"));
                var directory = File.ReadAllText(_folder + "/directory.ldif");
                // Four groups were added under CN=Users.
                Assert.Equal(4, Regex.Matches(directory, "dn: CN=Renvilia [^,]+,CN=Users,DC=test").Count);
                // The watchdog group holds the account from SERVICE_ACCOUNT_NAME, and the
                // administrators group holds the current user seeded in the constructor.
                Assert.Matches("cn: Renvilia Watchdog Service\nobjectSid: S-1-5-[-0-9]+\nmember: CN=svc,CN=Users,DC=test", directory);
                Assert.Matches("cn: Renvilia Administrators\nobjectSid: S-1-5-[-0-9]+\nmember: CN=me,CN=Users,DC=test", directory);
                // The current user's SID from the seed is granted full control.
                Assert.Contains("cn: Renvilia\nrenviliaAccess: S-1-5-21-7-1001:FullControl", directory);
                Assert.Matches("dn: CN=IRenviliaDeploymentInformation_9.0.0.0,CN=[^,]+,CN=Global,CN=Renvilia,CN=Services", directory);
                Assert.All(Categories, category => Assert.NotNull(Registry.LocalMachine.OpenSubKey(Services + category + @"\Performance")));
                Assert.NotNull(Registry.LocalMachine.OpenSubKey(SnapIn));
                // Package writes Start as 3 before each run, so a 2 here was written by the
                // actions.
                Assert.Equal("2 Running", Service("Start") + " " + Service("RenviliaStatus"));
                Assert.True(File.Exists(_folder + "/Install/logs/MSI1A2B.LOG"));
            }

            // Queues an empty target for moved.dll, which in PendingFileRenameOperations means a
            // delete, plus an unrelated pair; the upgrade must carry out only the entry under
            // Install and leave the other pair queued.
            File.WriteAllText(_folder + "/Install/moved.dll", "");
            Registry.LocalMachine.CreateSubKey(SessionManager).SetValue("PendingFileRenameOperations", new[] { _folder + "/Install/moved.dll", "", "/a", "/b" });
            // Second pass on the same folder and registry, now marked as an upgrade from an older
            // version.
            using (var package = Package("WIX_UPGRADE_DETECTED={A1B2C3D4-E5F6-4A7B-8C9D-0E1F2A3B4C5D}", "PREVIOUS_VERSION=8.1.0.0"))
            {
                // Detection is called directly, not through RunDeferred, before the deferred
                // actions run.
                Assert.Equal(ActionResult.Success, CustomActions.DetectExchangeServerVersionAndFeaturesInstallabilityAction(package.Session));
                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallInitializeActionsX64, InstallRunMode.Scheduled));
                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallFinalizeActionsBeforeServiceStart, InstallRunMode.Scheduled));
                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallFinalizeActionsAfterServiceStart, InstallRunMode.Scheduled));
                Assert.Equal(_folder + "/Install", Registry.LocalMachine.OpenSubKey(SnapIn).GetValue("ApplicationBase"));
                // After the upgrade the database holds the payload schema from the resources.
                Assert.Equal(BackupSetupResources.PayloadSchema, Sql<string>("SELECT SchemaText FROM PayloadSchemas"));
                Assert.False(File.Exists(_folder + "/Install/moved.dll"));
                Assert.Equal(new[] { "/a", "/b" }, Registry.LocalMachine.OpenSubKey(SessionManager).GetValue("PendingFileRenameOperations"));
            }
        }

        [Fact]
        public void InstallFinalizeActionsBeforeServiceStartX64InstallsTheAgentsOfTheFeaturesAndRollbackUninstallsThem()
        {
            using (var package = Package())
            {
                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallFinalizeActionsBeforeServiceStartX64, InstallRunMode.Scheduled));
                Assert.NotNull(Registry.LocalMachine.OpenSubKey(SnapIn));
                // Agents lists the first tab-separated field of each line in file order, so this
                // also checks the order of registration.
                Assert.Equal("Renvilia Antispam Filter Agent,Renvilia Routing Antispam Filter Agent,Renvilia Antivirus Filter Agent", Agents("Hub"));
                Assert.Equal("Renvilia Frontend Agent", Agents("Frontend"));

                // The same action in Rollback mode undoes the scheduled run on the same package.
                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallFinalizeActionsBeforeServiceStartX64, InstallRunMode.Rollback));
                Assert.Null(Registry.LocalMachine.OpenSubKey(SnapIn));
                Assert.Equal("", Agents("Hub") + Agents("Frontend"));
            }
        }

        /// <summary>
        /// The caller's lines come first, then a line for each feature with the states Absent and
        /// Local, then the fixed properties.
        /// </summary>
        private TestPackage Package(params string[] lines)
        {
            var package = new TestPackage(lines.Concat(new[] { "AvVsapi", "Antivirus", "Antispam", "CasFrontend", "AdminConsole" }.Select(feature => "feature " + feature + " Absent Local")).Concat(new[]
            {
                "ProductVersion=9.0.0.0", "INSTALLDIR=" + _folder + "/Install", "DATADIR=" + _folder + "/Data", "TempFolder=" + _folder, "SQL_SERVER=SQL1", "DATABASE_NAME=Renvilia",
                "MSEXCHANGE_VERSION=Exchange2016", "SERVICE_ACCOUNT_TYPE=Custom", @"SERVICE_ACCOUNT_NAME=TEST\svc"
            }).ToArray());
            // Reset before every package, so later reads of Start show what the actions wrote.
            Registry.LocalMachine.CreateSubKey(Services + "RenviliaWatchdog").SetValue("Start", 3);
            // Fills the per-action properties that RunDeferred copies into CustomActionData.
            Assert.Equal(ActionResult.Success, CustomActions.RenviliaSaveAggregatedActionPropertiesAction(package.Session));
            // Kills the previous holder before a second package records a new one, so at most one
            // stays alive per test.
            if (_holderPid != 0)
            {
                Process.GetProcessById(_holderPid).Kill();
            }
            _holderPid = ActionPropertiesSerializer.Deserialize<RenviliaActionProperties>(package["InstallInitializeActions"]).InstallingUserTokenHolderPid;
            return package;
        }

        private static object Service(string value) => Registry.LocalMachine.OpenSubKey(Services + "RenviliaWatchdog").GetValue(value);

        private static T Sql<T>(string query)
        {
            // Connects to server SQL1 and the database named by DATABASE_NAME, with the other
            // parameters null; the executer is disposed after the single scalar.
            using (var executer = new DatabaseExecuter(SqlHelper.CreateSqlConnection("SQL1", null, null, null, null, "Renvilia"), new EmptyConfigurationLogger()))
            {
                return executer.ExecuteScalar<T>(query);
            }
        }

        /// <summary>
        /// For example a line "Name\tx" gives "Name"; an empty file gives an empty string, which
        /// the rollback test relies on, and a missing file throws.
        /// </summary>
        private string Agents(string service)
            => string.Join(",", File.ReadAllLines(_folder + "/TransportAgents-" + service + ".txt").Select(line => line.Split('\t')[0]));

    }
}
