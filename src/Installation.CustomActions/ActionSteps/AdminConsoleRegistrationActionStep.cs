/*
 * Registers the administration console as an MMC snap-in. It does this by giving the base
 * registration step its values: a 32-bit local machine registry root, the snap-in key path, the
 * snap-in type and assembly name, and a localized console name, description and manufacturer.
 * Those three localized strings are read through _resourceProvider, which is created only inside
 * the ShouldExecute getter. ShouldExecute must therefore be read before any of them, or
 * _resourceProvider is still null. GetStringRegistryEntries adds a ConfigurationFile entry to
 * whatever string entries the base class produces.
 */
using System.Collections.Generic;
using Enterprise.Common.Localizing;
using Enterprise.Common.Helpers;
using Enterprise.Installation.CustomActions.ActionSteps;
using Microsoft.Win32;
using Resources.Strings;

/// <summary>
///  Класс для регистрации консоли управления RENVILIA в MMC.
/// </summary>
namespace Installation.CustomActions.ActionSteps
{
    public sealed class AdminConsoleRegistrationActionStep : 
        AdminConsoleRegistrationActionStepBase<IRenviliaInstallerEnvironment, Actions.RenviliaActionProperties>,
        IImpersonationAwareActionStep
    {
        public bool Impersonate => false;

        /// <summary>
        /// Holds no value until the ShouldExecute getter runs; MmcConsoleName,
        /// MmcConsoleDescription and ManufacturerForAdminConsole all read from it.
        /// </summary>
        private IResourceProvider _resourceProvider;
        public override bool ShouldExecute
        {
            get
            {
                // The provider is rebuilt from the installation culture on every read of
                // ShouldExecute, so the localized registry strings follow the culture chosen in
                // the installer properties.
                _resourceProvider = new StringResourcesProviderFactory().CreateResourceProvider(ActionStepEnvironment.Properties.Culture);
                return base.ShouldExecute;
            }
        }

        protected override RegistryKey LocalMachineKey => RegistryHelper.LocalMachine32;

        protected override string InstallationRegistryPath => @"SOFTWARE\Microsoft\MMC\SnapIns\FX:{ccf061c4-b4b1-405f-9af6-e04741f5e7e3}";

        protected override string Type => "Ui.Mmc.AdminConsoleSnapin, Ui.Mmc, Version=1.0.0.0, Culture=neutral, PublicKeyToken=b7b31c87874abe07";

        protected override string MmcConsoleName => _resourceProvider.GetString_Installer_MmcConsoleName();

        protected override string MmcConsoleDescription => _resourceProvider.GetString_Installer_MmcConsoleDescription();

        protected override string ManufacturerForAdminConsole => _resourceProvider.GetString_Installer_ManufacturerForAdminConsole();

        protected override string AssemblyName => "Ui.Mmc";

        /// <summary>
        /// Extends the base entries rather than replacing them, so the snap-in key gets the base
        /// values plus the configuration file name.
        /// </summary>
        protected override Dictionary<string, string> GetStringRegistryEntries()
        {
            Dictionary<string, string> map = base.GetStringRegistryEntries();
            // Dictionary.Add throws ArgumentException if the base map already holds a
            // ConfigurationFile key.
            map.Add("ConfigurationFile", "app.config");
            return map;
        }
    }
}
