// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.ActionSteps): MMC admin console (un)registration.
using System.Collections.Generic;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

namespace Enterprise.Installation.CustomActions.ActionSteps
{
    public abstract class AdminConsoleRegistrationActionStepBase<TInstallerEnvironment, TActionProperties> : AggregatedActionStepBase<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        protected abstract RegistryKey LocalMachineKey { get; }

        protected abstract string InstallationRegistryPath { get; }

        protected abstract string Type { get; }

        protected abstract string MmcConsoleName { get; }

        protected abstract string MmcConsoleDescription { get; }

        protected abstract string ManufacturerForAdminConsole { get; }

        protected abstract string AssemblyName { get; }

        public override bool ShouldExecute
        {
            get { return !IsDelete; }
        }

        public override ActionResult ExecuteAction()
        {
            using (var key = LocalMachineKey.CreateSubKey(InstallationRegistryPath))
            {
                foreach (var entry in GetStringRegistryEntries())
                {
                    key.SetValue(entry.Key, entry.Value);
                }
                key.CreateSubKey("StandAlone").Close();
            }
            return ActionResult.Success;
        }

        public override void RollbackAction()
        {
            LocalMachineKey.DeleteSubKeyTree(InstallationRegistryPath, false);
        }

        protected virtual Dictionary<string, string> GetStringRegistryEntries()
        {
            return new Dictionary<string, string>
            {
                { "NameString", MmcConsoleName },
                { "Description", MmcConsoleDescription },
                { "Provider", ManufacturerForAdminConsole },
                { "Type", Type },
                { "AssemblyName", AssemblyName },
                { "ModuleName", AssemblyName + ".dll" },
                { "ApplicationBase", Properties.InstallationPath },
                { "RuntimeVersion", "v4.0.30319" },
                { "FxVersion", "3.0.0.0" }
            };
        }
    }

    public abstract class AdminConsoleUnregistrationActionStep<TInstallerEnvironment, TActionProperties> : AggregatedActionStepBase<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        protected abstract string InstallationRegistryPath { get; }

        protected abstract RegistryKey LocalMachineKey { get; }

        public override bool ShouldExecute
        {
            get { return IsDelete; }
        }

        public override ActionResult ExecuteAction()
        {
            LocalMachineKey.DeleteSubKeyTree(InstallationRegistryPath, false);
            return ActionResult.Success;
        }
    }
}
