/*
 * Exercises the installer's SQL connection check and its database-creation steps.
 * RENVILIA_SQL_ROOT points at a temp root containing only a "SQL1" folder, and RENVILIA_DIRECTORY
 * points at an LDIF file in that root. Grant inserts rows into sys.server_permissions for the
 * current Windows login. Sql runs scalar queries against SQL1. RunDatabaseSteps drives five action
 * steps in a fixed order through the installer environment. The constructor sets both variables
 * and writes the directory. Dispose restores the variables and deletes the snap-in key and the
 * root.
 */
using System;
using System.IO;
using System.Linq;
using BackupServices.ClientFacade.Properties;
using Enterprise.Common;
using Enterprise.Common.DatabaseAccess;
using Enterprise.Common.Helpers;
using Enterprise.Configuration.Logging;
using Enterprise.Installation.CustomActions;
using Enterprise.Installation.CustomActions.Actions;
using Installation.CustomActions.ActionSteps;
using Installation.CustomActions.ActionSteps.UpgradeOnly;
using Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;
using Xunit;

namespace Installation.CustomActions.Tests
{
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// Registry key in the 32-bit view. The upgrade test writes ApplicationBase here, and
        /// Dispose removes the key.
        /// </summary>
        private const string SnapIn = @"SOFTWARE\Microsoft\MMC\SnapIns\FX:{ccf061c4-b4b1-405f-9af6-e04741f5e7e3}";
        /// <summary>
        /// Creates &lt;temp&gt;/&lt;guid&gt;/SQL1 and keeps &lt;temp&gt;/&lt;guid&gt; as the root,
        /// so SQL1 is the only server folder under it.
        /// </summary>
        private readonly string _root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "SQL1")).Parent.FullName;
        /// <summary>
        /// Index 0 holds the SQL root and index 1 the directory; Dispose restores them in the same
        /// order.
        /// </summary>
        private readonly string[] _previous = { Environment.GetEnvironmentVariable("RENVILIA_SQL_ROOT"), Environment.GetEnvironmentVariable("RENVILIA_DIRECTORY") };

        public DatabaseTests()
        {
            Environment.SetEnvironmentVariable("RENVILIA_SQL_ROOT", _root);
            Environment.SetEnvironmentVariable("RENVILIA_DIRECTORY", _root + "/directory.ldif");
            // The directory holds a domain root plus a "Renvilia Watchdog Service" group that has
            // an objectSid.
            File.WriteAllText(_root + "/directory.ldif", "dn: DC=test\nobjectClass: domainDNS\n\ndn: CN=Renvilia Watchdog Service,DC=test\nobjectClass: group\ncn: Renvilia Watchdog Service\nobjectSid: S-1-5-21-1-2-3-600\n");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("RENVILIA_SQL_ROOT", _previous[0]);
            Environment.SetEnvironmentVariable("RENVILIA_DIRECTORY", _previous[1]);
            RegistryHelper.LocalMachine32.DeleteSubKeyTree(SnapIn, false);
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Each row gives a server, the comma-separated permissions granted, and a fragment the
        /// single failure message must contain, or null for success. A missing permission is named
        /// in quotes. SQL2 has no folder under the root, and its expected message says the server
        /// cannot be reached.
        /// </summary>
        [Theory]
        [InlineData("SQL1", "view any definition,alter any login", null)]
        [InlineData("SQL1", "alter any login", "'view any definition'")]
        [InlineData("SQL1", "view any definition", "'alter any login'")]
        [InlineData("SQL2", "view any definition,alter any login", "Cannot connect")]
        public void CheckSqlConnectionDataTellsWhatTheServerOrAccountLacks(string server, string permissions, string message)
        {
            Grant(permissions);
            using (var package = new TestPackage("SQL_SERVER=" + server, "DATABASE_NAME=Renvilia"))
            {
                Assert.Equal(message == null ? ActionResult.Success : ActionResult.Failure, CustomActions.RenviliaCheckSqlConnectionDataAction(package.Session));
                // When message is null, Contains("") matches every text, so a count of 0 means no
                // message names the server at all. Otherwise exactly one message must hold both
                // the fragment and the server name.
                Assert.Equal(message == null ? 0 : 1, package.Messages.Count(text => text.Contains(message ?? "") && text.Contains("SQL server '" + server + "'")));
            }
        }

        [Fact]
        public void AnUpgradeWithNoSqlServerInTheSessionChecksTheStoredOne()
        {
            Grant("view any definition,alter any login");
            // This install run leaves a database and the data it records, which the upgrade check
            // below relies on.
            RunDatabaseSteps(InstallationMode.Install);
            // The session below carries only an upgrade code and no SQL_SERVER. The action must
            // therefore succeed from what the install run stored and from this ApplicationBase
            // value.
            RegistryHelper.LocalMachine32.CreateSubKey(SnapIn).SetValue("ApplicationBase", _root);
            using (var package = new TestPackage("WIX_UPGRADE_DETECTED={A1B2C3D4-E5F6-4A7B-8C9D-0E1F2A3B4C5D}"))
            {
                Assert.Equal(ActionResult.Success, CustomActions.RenviliaCheckSqlConnectionDataAction(package.Session));
            }
        }

        [Fact]
        public void TheDatabaseStepsGiveAFreshDatabaseTheProductTablesOnceAndAnUpgradeItsPayloadSchema()
        {
            // group_concat over the names in sorted order returns one comma-separated string, so
            // the whole table set is compared in one assert.
            const string tables = "SELECT group_concat(name) FROM (SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name)";
            RunDatabaseSteps(InstallationMode.Install);
            var fresh = Sql<string>("Renvilia", tables);
            Assert.Equal("MetadataObjectIds,MetadataObjects,PayloadSchemas,ProductVersion,ReportsData,StatisticsAntispam,StatisticsAntivirus", fresh);

            RunDatabaseSteps(InstallationMode.Install);
            // A repeated install must add no tables and no second ProductVersion row. The expected
            // value is the fresh list followed by " 1".
            Assert.Equal(fresh + " 1", Sql<string>("Renvilia", tables) + " " + Sql<int>("Renvilia", "SELECT COUNT(*) FROM ProductVersion"));

            RunDatabaseSteps(InstallationMode.Upgrade);
            // After an upgrade, PayloadSchemas must hold exactly the schema text from the setup
            // resources.
            Assert.Equal(BackupSetupResources.PayloadSchema, Sql<string>("Renvilia", "SELECT SchemaText FROM PayloadSchemas"));
        }

        // The database steps of InstallFinalizeActionsBeforeServiceStart, in its order, as AggregatedAction runs them.
        private void RunDatabaseSteps(InstallationMode mode)
        {
            // One properties object is shared by every step, and both SqlServer and the creation
            // connection data name SQL1/Renvilia.
            var properties = new RenviliaActionProperties
            {
                InstallationMode = mode, IsServiceInstalled = true, InstallationPath = _root, SqlServer = "SQL1", DatabaseName = "Renvilia",
                ConnectionDataForDatabaseCreation = new SqlConnectionData { ServerName = "SQL1", DatabaseName = "Renvilia" }
            };
            using (var package = new TestPackage())
            {
                CustomActionExecutor.ExecuteWithInstallerEnvironment(package.Session, environment =>
                {
                    // The steps run in this order: backend configuration, metadata upgrade,
                    // payload schema upgrade, database creation, table creation. Each step is
                    // initialized with the same environment and properties before ShouldExecute is
                    // read.
                    foreach (var step in new RenviliaActionStepBase[] { new CreateBackendDatabasesConfigurationActionStep(), new UpgradeMetadataTablesActionStep(), new UpgradePayloadSchemasActionStep(), new CreateSqlDatabaseActionStep(), new CreateDatabaseTablesActionStep() })
                    {
                        step.Initialize(new AggregatedActionStepEnvironment<IRenviliaInstallerEnvironment, RenviliaActionProperties>(environment, properties, environment.ResourceProvider));
                        // Short-circuiting means ExecuteAction only runs when ShouldExecute is
                        // true. Any step that does run must return Success.
                        Assert.True(!step.ShouldExecute || step.ExecuteAction() == ActionResult.Success);
                    }
                    return ActionResult.Success;
                });
            }
        }

        /// <summary>
        /// Builds one batch with an INSERT per permission. For example, "view any definition,alter
        /// any login" gives two statements, each pairing the current login with one permission. A
        /// null database targets the server itself.
        /// </summary>
        private static void Grant(string permissions)
            => Sql<object>(null, string.Concat(permissions.Split(',').Select(permission => "INSERT INTO sys.server_permissions VALUES ('" + UserLoginExtractor.GetCurrentWindowsIdentityLogin() + "', '" + permission + "');")));

        private static T Sql<T>(string database, string query)
        {
            // Always connects to SQL1. The database argument chooses between the server level
            // (null) and a named database.
            using (var executer = new DatabaseExecuter(SqlHelper.CreateSqlConnection("SQL1", null, null, null, null, database), new EmptyConfigurationLogger()))
            {
                return executer.ExecuteScalar<T>(query);
            }
        }
    }
}
