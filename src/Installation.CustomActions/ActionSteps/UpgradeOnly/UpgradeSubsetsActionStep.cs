/*
 * Brings stored configuration up to the installing product version. When Active Directory is
 * reachable and a product administrator is installing, it upgrades the global versioned subsets
 * and then each profile's subsets; both are skipped on an Edge Transport server. On a service
 * upgrade, it also copies the SQL server and database names from the stored backend configuration
 * into the action properties. It also sets the UseLastInstallationData debugging flag when reuse
 * of saved data was requested. The global upgrader gets no per-subset upgraders, while each
 * profile upgrader gets a freshly created set.
 */
using Common.Configuration.SubsetsInformation;
using Common.Configuration.ConfigurationVersioning;
using Configuration.SecurityForExchange.Profiles;
using Enterprise.Configuration.Subsets.DeploymentInformation;
using Enterprise.Installation.CustomActions;
using Enterprise.Configuration;
using Enterprise.Configuration.Subsets.Miscellaneous;
using Microsoft.Deployment.WindowsInstaller;
using System.Linq;

namespace Installation.CustomActions.ActionSteps.UpgradeOnly
{
    public sealed class UpgradeSubsetsActionStep : RenviliaActionStepBase
    {
        public override bool ShouldExecute
        {
            get
            {
                // The saved-data option enables this step even when the operation is neither an
                // install nor an upgrade.
                return IsInstallOrUpgrade || Properties.UseConfigurationAndDataSavedFromLastInstallation;
            }
        }

        public override ActionResult ExecuteAction()
        {
            // Both upgrades need AD access and administrator rights; without them, only the
            // service-upgrade part below can run.
            if (InstallerEnvironment.ActiveDirectoryPartitionResolver.IsActiveDirectoryAvailable && IsInstallingByProductAdministrator())
            {
                UpgradeGlobalVersionableSubsets();
                UpgradeProfileSubsets();
            }

            // The SQL values are read from configuration under the installation path and overwrite
            // any SqlServer and DatabaseName already in the properties.
            if (IsServiceInstalling && IsUpgrade)
            {
                InitInstallerSqlParameters();
                SetUseLastInstallationDataSetting();
            }

            return ActionResult.Success;
        }

        private void UpgradeGlobalVersionableSubsets()
        {
            // On an Edge Transport server, no configuration upgrade is done here.
            if (InstallerEnvironment.ExchangeRolesProvider.IsEdgeTransportRoleExist)
            {
                return;
            }

            var configUpgrade = new GlobalVersionedConfigurationUpgrader(CreateGlobalVersionableUpgraderParameters());
            configUpgrade.UpgradeConfiguration();
        }

        private void UpgradeProfileSubsets()
        {
            if (InstallerEnvironment.ExchangeRolesProvider.IsEdgeTransportRoleExist)
            {
                return;
            }
            var profilesListSubset = ActionStepEnvironment.ConfigurationManager.Load<IProfilesListSubset>();
            // Each profile gets its own configuration manager, storage factories and upgrader, run
            // in the order the profiles list gives them.
            foreach (var upgraderParameters in profilesListSubset.Profiles.Select(CreateProfileUpgraderParameters))
            {
                new ConfigurationUpgrader(upgraderParameters).UpgradeConfiguration();
            }
        }

        private void InitInstallerSqlParameters()
        {
            var backendDatabaseConfiguration = InstallerEnvironment.CreateConfigurationManager(Properties.InstallationPath).Load<IBackendDatabaseConfiguration2>();
            ActionStepEnvironment.Properties.SqlServer = backendDatabaseConfiguration.SqlServerName;
            ActionStepEnvironment.Properties.DatabaseName = backendDatabaseConfiguration.DatabaseName;
        }

        private ConfigurationUpgraderParameters CreateGlobalVersionableUpgraderParameters()
        {
            // The empty upgrader array means global subsets are upgraded without subset-specific
            // upgraders.
            return new ConfigurationUpgraderParameters(Properties.InstallingVersion,
                                                       InstallerEnvironment.CreateConfigurationManager(Properties.InstallationPath),
                                                       InstallerEnvironment.Logger,
                                                       new ISubsetUpgrader[] { },
                                                       InstallerEnvironment.SubsetDescriptionProvider,
                                                       InstallerEnvironment.CreateServerStorageFactory(Properties.InstallationPath),
                                                       InstallerEnvironment.CreateServerPreviousProductVersionSubsetStorageFactory(Properties.InstallationPath),
                                                       Properties.UseConfigurationAndDataSavedFromLastInstallation
                );
        }

        private ConfigurationUpgraderParameters CreateProfileUpgraderParameters(IProfileSettings profile)
        {
            var configurationManager = InstallerEnvironment.CreateProfileConfigurationManager(Properties.InstallationPath, profile);
            var subsetStorageFactory = InstallerEnvironment.CreateProfileStorageFactory(Properties.InstallationPath, profile);

            return new ConfigurationUpgraderParameters(Properties.InstallingVersion,
                                                     configurationManager,
                                                     InstallerEnvironment.Logger,
                                                     CreateSubsetUpdaters(),
                                                     InstallerEnvironment.SubsetDescriptionProvider,
                                                     subsetStorageFactory,
                                                     InstallerEnvironment.CreateProfilePreviousProductVersionSubsetStorageFactory(Properties.InstallationPath, profile), 
                                                     Properties.UseConfigurationAndDataSavedFromLastInstallation);
        }

        private void SetUseLastInstallationDataSetting()
        {
            // Only sets the flag to true; when the option is off, an existing setting is left
            // unchanged.
            if (Properties.UseConfigurationAndDataSavedFromLastInstallation)
            {
                ActionStepEnvironment.ConfigurationManager.Modify<IDebuggingSettings>(debuggingSettings =>
                                                                                          {
                                                                                              debuggingSettings.UseLastInstallationData = true;
                                                                                          }
                                                                                          );
            }
        }

        private ISubsetUpgrader[] CreateSubsetUpdaters()
        {
            // Called once per profile, so each profile's upgrader gets its own upgrader instances.
            return SubsetUpgradersCreator.CreateSubsetUpgraders(new SubsetUpgraderTools(InstallerEnvironment.Logger), InstallerEnvironment.SubsetTypeManager, ResourceProvider);
        }
    }
}
