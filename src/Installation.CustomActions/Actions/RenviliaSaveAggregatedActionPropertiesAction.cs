/*
 * Gathers what the aggregated steps need into RenviliaActionProperties. It reads feature flags
 * from the session's features, and SQL settings from either the session or the stored
 * configuration depending on installation mode. It adds the Exchange server identity, the stored
 * installation identifier and the session switches. It also starts a helper process and keeps its
 * id, along with the current user's SID. FillProperties runs the fillers in a fixed order because
 * the SQL filler reads IsServiceInstalled, which only the feature filler sets.
 */
using System.Diagnostics;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using Enterprise.Common;
using Enterprise.Common.Helpers;
using Enterprise.Common.Helpers.FlaggedEnum;
using Enterprise.Common.Logging;
using Enterprise.Configuration;
using Enterprise.Configuration.Subsets.DeploymentInformation;
using Enterprise.Configuration.Subsets.Updates;
using Enterprise.Installation.CustomActions;
using Enterprise.Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;
using Common;

namespace Installation.CustomActions.Actions
{
    public class RenviliaSaveAggregatedActionPropertiesAction :
        SaveAggregatedActionPropertiesAction<SessionManager, RenviliaActionProperties, IRenviliaInstallerEnvironment>
    {
        private const string IsInBvtSession = "ISINBVTSESSION";
        private const string ConfigurationAndDataWasKeptFromLastInstallation = "CONFIGURATIONANDDATAWASKEPTFROMLASTINSTALLATION";
        private const string ForceLiteInstallKey = "FORCE_LITE_INSTALL";

        public RenviliaSaveAggregatedActionPropertiesAction(IRenviliaInstallerEnvironment installerEnvironment)
            : base(installerEnvironment)
        {
        }

        protected override void FillProperties(RenviliaActionProperties properties)
        {
            // The loader is created for the installation path and shared by the SQL and identity
            // fillers.
            var configurationLoader = InstallerEnvironment.CreateConfigurationManager(properties.InstallationPath);

            properties.ExchangeServerVersionAndRoles = SessionManager.ExchangeServerVersionAndRoles;
            FillInstallingFeatureFlags(properties, InstallerEnvironment.Session.Features);
            FillSqlServerConfiguration(properties, configurationLoader);
            FillExchangeServerIdentity(properties);
            FillInstallationIdentity(properties, configurationLoader);
            FillSessionProperties(properties);
        }

        private void FillInstallingFeatureFlags(RenviliaActionProperties properties, System.Collections.Generic.IEnumerable<FeatureInfo> featureInfos)
        {
            var installationMode = GetInstallationMode();

            // Keeps only the features active for the current mode and folds them into one
            // RenviliaFeatures flag value via ParseToEnum.
            properties.InstallingFeatures = featureInfos.Where(
                feature => IsFeatureActive(installationMode, feature)).ParseToEnum();
            // IsServiceInstalled is tested against antispam and the two antivirus features, so DLP
            // alone does not set it.
            properties.IsServiceInstalled = properties.InstallingFeatures.IsFlagSet(RenviliaFeatures.Antispam | RenviliaFeatures.AntivirusTransport | RenviliaFeatures.AntivirusMailbox);
        }

        private void FillSessionProperties(RenviliaActionProperties properties)
        {
            properties.DoForceInstallServer = InstallerEnvironment.ForceInstallServer;
            // Session switches count as set only for the exact string "1"; an empty, missing or
            // other value leaves them false.
            properties.IsInBvtSession = InstallerEnvironment.Session[IsInBvtSession] == "1";
            properties.KeepConfigurationAndDatabaseAfterUninstall = InstallerEnvironment.Session[WellKnownSessionPropertyNames.KeepConfigurationAndDatabaseAfterUninstall] == "1";
            properties.UseConfigurationAndDataSavedFromLastInstallation = InstallerEnvironment.Session[ConfigurationAndDataWasKeptFromLastInstallation] == "1";
            // Starting the helper here is a side effect that happens every time the properties are
            // filled.
            properties.InstallingUserTokenHolderPid = GetImpersonationTokenHolderPid();
            properties.InstallingUserSid = UserPrincipal.Current.Sid.Value;
            properties.DoForceLiteInstall = InstallerEnvironment.Session[ForceLiteInstallKey] == "1";
            // Any non-empty PATCH property marks the run as a patch.
            properties.IsPatch = !string.IsNullOrEmpty(InstallerEnvironment.Session["PATCH"]);
        }

        private static void FillInstallationIdentity(RenviliaActionProperties properties, IConfigurationLoader configurationLoader)
        {
            properties.InstallationIdentifier = configurationLoader.Load<IInstallationIdentitySubset>().InstallationIdentifier;
        }

        private void FillSqlServerConfiguration(CommonActionProperties properties, IConfigurationLoader configurationLoader)
        {
            // Leaves every SQL field unset when IsServiceInstalled is false.
            if (!properties.IsServiceInstalled)
            {
                return;
            }

            // A fresh install takes the SQL values held in the session. Every other accepted mode
            // reads them back from the stored backend configuration, which also supplies the
            // failover partner that Install leaves unset.
            if (properties.InstallationMode == InstallationMode.Install)
            {
                properties.SqlServer = SessionManager.SqlServerName;
                properties.DatabaseName = SessionManager.MainDatabaseName;
                properties.SqlAdditionalConnectionParameters = SessionManager.SqlAdditionalConnectionParameters;
            }
            else if (properties.InstallationMode == InstallationMode.Uninstall ||
                     properties.InstallationMode == InstallationMode.ForceUninstall ||
                     properties.InstallationMode == InstallationMode.Repair || 
                     properties.InstallationMode == InstallationMode.Modify || 
                     ((properties.InstallationMode == InstallationMode.Upgrade) && (properties.PreviousInstalledVersion > RenviliaVersions.Renvilia80Cf1)))
            {
                // Upgrade uses the stored configuration only from versions above Renvilia80Cf1; an
                // upgrade from that version or an older one falls through to the exception.
                var backendDatabaseConfiguration = configurationLoader.Load<IBackendDatabaseConfiguration2>();
                properties.SqlServer = backendDatabaseConfiguration.SqlServerName;
                properties.DatabaseName = backendDatabaseConfiguration.DatabaseName;
                properties.SqlAdditionalConnectionParameters = backendDatabaseConfiguration.AdditionalConnectionParametes;
                properties.FailoverServerName = backendDatabaseConfiguration.FailoverPartner;
            }
            else
            {
                throw new InvalidEnumValueException(properties.InstallationMode);
            }
        }

        private void FillExchangeServerIdentity(RenviliaActionProperties properties)
        {
            properties.ExchangeServerIdentity = InstallerEnvironment.ExchangeServerIdentityProvider.ServerIdentifier;
            // The quotes in the log line make an empty identity show up as ''.
            InstallerEnvironment.Logger.WriteInformation("ExchangeServerIdentity = '" + properties.ExchangeServerIdentity + "' was detected.");
        }

        private static int GetImpersonationTokenHolderPid()
        {
            // The helper executable is looked up next to this assembly.
            var userContextHolderPath = Path.Combine(PathHelper.GetExecutingAssemblyDirectoryFullPath(), "Installation.UserContextHolder.exe");

            // Disposing the Process object releases its handle but does not end the process, so
            // the helper keeps running after its id is returned.
            using (var process = new Process())
            {
                // No window and no shell: the helper starts directly under the identity of the
                // current process.
                process.StartInfo = new ProcessStartInfo(userContextHolderPath) { CreateNoWindow = true, UseShellExecute = false };
                process.Start();

                return process.Id;
            }
        }
    }
}
