/*
 * Extends the base SQL connection check. Settings come from the session only when the install is
 * neither an upgrade nor a DoNotTouch run and a server name is set. Otherwise they are loaded from
 * the backend database configuration stored under the installed product's Configuration folder.
 * Access is also checked whenever Antispam or either antivirus feature is already installed
 * locally. The additional connection check verifies the account's mandatory SQL permissions.
 */
using System;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using Common.Helpers;
using Configuration.Subsets.DeploymentInformation;
using Enterprise.Common;
using Enterprise.Common.DatabaseAccess;
using Enterprise.Common.Helpers;
using Enterprise.Common.Helpers.FlaggedEnum;
using Enterprise.Common.Localizing;
using Enterprise.Configuration;
using Enterprise.Configuration.Logging;
using Enterprise.Configuration.Persistence;
using Enterprise.Configuration.Storage;
using Enterprise.Configuration.Storage.Transparent;
using Enterprise.Configuration.Subsets;
using Enterprise.Configuration.Subsets.DeploymentInformation;
using Enterprise.Configuration.TypeToSubsetTypeBindings;
using Enterprise.Installation.CustomActions;
using Enterprise.Installation.CustomActions.Actions;
using PermissionChecker;

namespace Installation.CustomActions.Actions
{
    public class RenviliaCheckSqlConnectionDataAction : CheckSqlConnectionDataAction
    {
        public RenviliaCheckSqlConnectionDataAction(IInstallerEnvironment installerEnvironment, string currentVersionTableName)
            : base(installerEnvironment, currentVersionTableName)
        { }

        protected override SqlConnectionSettings GetSqlSettings()
        {
            SqlConnectionSettings sqlSettings = base.GetSqlSettings();

            // True for upgrade and DoNotTouch runs, which ignore the session settings and read the
            // stored configuration.
            bool callIsNotSilent = GetInstallationMode() == InstallationMode.Upgrade ||
                                   GetInstallationMode() == InstallationMode.DoNotTouch;

            // Session settings are used only outside those modes and only with a non-blank server
            // name, such as a fresh install where a server was entered.
            if (sqlSettings.SqlServerName.IsNotBlank() && !callIsNotSilent)
            {
                return sqlSettings;
            }

            // Loads IBackendDatabaseConfiguration2 from file storage, passing the type manager's
            // CreateObject as the factory that Load uses to build the instance.
            SubsetTypeManager subsetTypeManager = new SubsetTypeManager();
            ISubsetTypeUnawareStorageFactory storageFactory = CreateSubsetStorageFactory(subsetTypeManager);
            ISubsetStorage subsetStorage = storageFactory.CreateSubsetStorage(typeof(IBackendDatabaseConfiguration2));
            IBackendDatabaseConfiguration2 sqlConfig = subsetStorage.Load(subsetTypeManager.CreateObject<IBackendDatabaseConfiguration2>);

            if (sqlConfig.SqlServerName.IsNotBlank())
            {
                // The stored additional parameters and failover partner are carried over along
                // with the server and database names.
                return new SqlConnectionSettings(sqlConfig.SqlServerName, sqlConfig.DatabaseName, sqlConfig.AdditionalConnectionParametes, sqlConfig.FailoverPartner);
            }

            // Reached when neither the session nor the stored configuration supplies a server
            // name.
            throw new ApplicationException("No valid sql configuration presents in the system");
        }

        protected override bool ShouldCheckAccess()
        {
            bool shouldCheckAccess = base.ShouldCheckAccess();

            RenviliaFeatures previouslyInstalledFeatures = GetPreviouslyInstalledFeatures();
            // Any of these three features already installed forces the access check, even when the
            // base class would skip it.
            bool renviliaIsInstalled = (previouslyInstalledFeatures.HasFlag(RenviliaFeatures.Antispam)
                                  || previouslyInstalledFeatures.HasFlag(RenviliaFeatures.AntivirusMailbox)
                                  || previouslyInstalledFeatures.HasFlag(RenviliaFeatures.AntivirusTransport));

            return shouldCheckAccess || renviliaIsInstalled;
        }

        protected override string PerformAdditionalDatabaseConnectionChecks(IDatabaseExecuter executer)
        {
            // Permissions are checked against the session's server, main database and extra
            // parameters, not against the settings resolved in GetSqlSettings.
            return new SqlPermissionsChecker(InstallerEnvironment).CheckAccountForRenviliaMandatorySqlPermissions(executer, new DatabaseHelper.DatabaseConfiguration
                {
                    SqlServerName = SessionManager.SqlServerName,
                    DatabaseName = SessionManager.MainDatabaseName,
                    AdditionalParameters = SessionManager.SqlAdditionalConnectionParameters
                });
        }

        private ISubsetTypeUnawareStorageFactory CreateSubsetStorageFactory(ISubsetTypeManager subsetTypeManager)
        {
            // The install folder is the ApplicationBase value of an MMC snap-in key read through
            // the 32-bit registry helper, and the stored configuration is read from its
            // Configuration subfolder.
            string installationDirectoryPath = RegistryHelper.GetValue(
                RegistryHelper.LocalMachine32,
                @"SOFTWARE\Microsoft\MMC\SnapIns\FX:{ccf061c4-b4b1-405f-9af6-e04741f5e7e3}",
                "ApplicationBase");

            XmlSubsetSerializerProvider xmlSubsetSerializerProvider = new XmlSubsetSerializerProvider(subsetTypeManager, InstallerEnvironment.XmlSerializerProvider);

            return new FileStorageFactory(
                Path.Combine(installationDirectoryPath, "Configuration"),
                new SerializableConfigurationStorageFactoryParameters(
                    xmlSubsetSerializerProvider,
                    StorageConfiguration.TransparentCodecProvider,
                    new EmptyConfigurationLogger()));
        }

        private RenviliaFeatures GetPreviouslyInstalledFeatures()
        {
            // Only features whose current state is Local contribute, and ParseToEnum maps their
            // names to RenviliaFeatures flags.
            return InstallerEnvironment.Session.Features.Where(
                feature => feature.CurrentState == Microsoft.Deployment.WindowsInstaller.InstallState.Local).ParseToEnum();
        }
    }
}
