/*
 * On service removal, removes this machine's full name from the profile configuration when every
 * listed condition holds. The step is skipped for an Enterprise DAG cluster type, when Active
 * Directory is unavailable, when the installing user fails the product-administrator check, on a
 * forced server install, or when configuration is kept.
 */
using System;
using Common.Configuration;
using Enterprise.Common;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class RemoveServerFromProfileActionStep : RenviliaActionStepBase
    {
        public override Boolean ShouldExecute
        {
            get
            {
                // The && chain short-circuits. The cluster, Active Directory and role checks run
                // only after the service and removal checks pass.
                return IsServiceInstalling
                    && IsDelete
                    && InstallerEnvironment.DagClusterWatcher.ClusterInformation.ClusterType != ClusterAwareness.Interfaces.DagClusterType.Enterprise
                    && InstallerEnvironment.ActiveDirectoryPartitionResolver.IsActiveDirectoryAvailable
                    && IsInstallingByProductAdministrator()
                    && !Properties.DoForceInstallServer
                    && !Properties.KeepConfigurationAndDatabaseAfterUninstall;
            }
        }

        public override Microsoft.Deployment.WindowsInstaller.ActionResult ExecuteAction()
        {
            // The profile manager wraps a configuration manager created for the installation path.
            var configurationManager = new ProfileConfigurationManager(InstallerEnvironment.CreateConfigurationManager(Properties.InstallationPath));
            configurationManager.RemoveServerFromProfile(HostAndDomainEnvironment.FullMachineName);
            return Microsoft.Deployment.WindowsInstaller.ActionResult.Success;
        }
    }
}
