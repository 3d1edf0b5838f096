// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.ActionSteps): MMC admin console (un)registration.
using System;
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

        public override ActionResult ExecuteAction()
        {
            throw new NotImplementedException();
        }

        protected virtual Dictionary<string, string> GetStringRegistryEntries()
        {
            throw new NotImplementedException();
        }
    }

    public abstract class AdminConsoleUnregistrationActionStep<TInstallerEnvironment, TActionProperties> : AggregatedActionStepBase<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        protected abstract string InstallationRegistryPath { get; }

        protected abstract RegistryKey LocalMachineKey { get; }

        public override ActionResult ExecuteAction()
        {
            throw new NotImplementedException();
        }
    }
}
