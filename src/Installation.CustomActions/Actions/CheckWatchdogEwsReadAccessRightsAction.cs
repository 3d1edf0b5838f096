/*
 * Adds an Active Directory permission check to the inherited watchdog account validation. The
 * check runs only in DoNotTouch mode, when the server install is not forced and no Edge Transport
 * role exists. It then lists Exchange Web Services under the service account's credentials. An
 * empty list fails validation with a localized message, and every other case passes with an empty
 * message.
 */
using System;
using System.Linq;
using Enterprise.Common;
using Enterprise.Common.Helpers.Win32;
using Enterprise.Common.Localizing;
using Enterprise.Installation.CustomActions;
using Enterprise.Installation.CustomActions.Actions;
using Configuration.SecurityForExchange.ExchangeWebServices;
using DirectoryEntryFactory = Enterprise.Common.DirectoryEntryFactory;

namespace Installation.CustomActions.Actions
{
    public sealed class CheckWatchdogEwsReadAccessRightsAction : ProcessWatchdogAccountSettingsAction<IRenviliaInstallerEnvironment>
    {
        public CheckWatchdogEwsReadAccessRightsAction(IRenviliaInstallerEnvironment installerEnvironment)
            : base(installerEnvironment)
        { }

        protected override bool RunAdditionalValidations(out string errorMessage)
        {
            bool isConfigurationPortable = !InstallerEnvironment.ForceInstallServer;
            bool isEdgeTransportAbsent = !InstallerEnvironment.ExchangeRolesProvider.IsEdgeTransportRoleExist;
            bool isInstallInSilentMode = GetInstallationMode() == InstallationMode.DoNotTouch;

            // All three conditions must hold; if any is false, no directory query is made and
            // validation succeeds.
            if (isInstallInSilentMode && isConfigurationPortable && isEdgeTransportAbsent)
            {
                var serviceProvider = new ExchangeWebServiceListProvider(InstallerEnvironment.Logger, InstallerEnvironment.DirectoryEntryFactory, InstallerEnvironment.ActiveDirectoryPartitionResolver);
                // The listing runs with credentials built from the session's service account, and
                // an empty result is reported as missing AD permissions.
                bool hasPermissions = Impersonator.ExecuteWithImpersonationIfNeeded(
                    () => serviceProvider.GetServiceList().Any(),
                    Credentials.CreateActiveDirectoryAccessCredentials(SessionManager.ServiceAccount.GetNetworkCredential()),
                    InstallerEnvironment.ResourceProvider,
                    needRevertImpersonation: false);

                if (!hasPermissions)
                {
                    errorMessage = ResourcesStringsResourceProviderHelper.GetString_Installation_WatchdogNotEnoughAdPermissions(InstallerEnvironment.ResourceProvider);
                    return false;
                }
            }

            // The out parameter must be assigned on every path, so success pairs true with an
            // empty message.
            errorMessage = String.Empty;
            return true;
        }
    }
}
