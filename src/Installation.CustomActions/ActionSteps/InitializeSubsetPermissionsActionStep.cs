/*
 * Loads the report generation task schedule settings subset through the configuration manager and
 * saves it straight back. The save writes that subset to the configured storage. It runs on
 * install, upgrade or repair of the service, only when AD is available and the installer is a
 * product administrator.
 */
using Configuration.SecurityForExchange.Statistics;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Configuration;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public class InitializeSubsetPermissionsActionStep : RenviliaActionStepBase
    {
        public override bool ShouldExecute => 
            IsInstallOrUpgradeOrRepair && 
            IsServiceInstalling &&
            InstallerEnvironment.ActiveDirectoryPartitionResolver.IsActiveDirectoryAvailable &&
            IsInstallingByProductAdministrator();

        /// <summary>
        /// Сохраняем в базу (или файл при локальной установке) конфигурацию.
        /// </summary>
        public override ActionResult ExecuteAction()
        {
            IRenviliaReportGenerationTaskScheduleSettingsSubset subset = ActionStepEnvironment.ConfigurationManager.Load<IRenviliaReportGenerationTaskScheduleSettingsSubset>();
            ActionStepEnvironment.ConfigurationManager.Save(subset);
            return ActionResult.Success;
        }
    }
}
