/*
 * Blocks an upgrade when the given service feature is installed locally but no Exchange server
 * version is detected. In that case it shows a localized error and returns UserExit. In every
 * other case it returns Success and has no other effect.
 */
using Enterprise.Common;
using Enterprise.Installation.CustomActions;
using Enterprise.Installation.CustomActions.Actions;
using Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;
using System;
using System.Linq;
using Enterprise.Common.Localizing;
using Configuration.SecurityForExchange;

namespace Installation.CustomActions.Actions
{
    public class CheckIsUpgradeAllowedAction : ExchangeCustomActionBase
    {
        private readonly string _serviceFeatureName;

        public CheckIsUpgradeAllowedAction(IRenviliaInstallerEnvironment installerEnvironment, string serviceFeatureName)
            :base(installerEnvironment)
        {
            // The feature name is checked for emptiness once here; later it is only compared by
            // exact name against the session's features.
            Guard.CheckNotEmpty(serviceFeatureName, "serviceFeatureName");
            _serviceFeatureName = serviceFeatureName;
        }

        protected override ActionResult ExecuteAction()
        {
            ExchangeServerVersionAndRoles exchangeVersionAndRoles = SessionManager.ExchangeServerVersionAndRoles;
            
            InstallationMode mode = GetInstallationMode();
            bool isUpgrading = mode == InstallationMode.Upgrade;

            // Only a current state of Local counts; an absent, advertised or removed feature
            // leaves this false.
            bool isServiceInstalled = InstallerEnvironment.Session.Features.Any(feature => feature.Name == _serviceFeatureName && feature.CurrentState == InstallState.Local);

            bool exchangeIsNotPresented = exchangeVersionAndRoles.Version == MicrosoftExchangeVersion.None;
            bool isNotAllowed = exchangeIsNotPresented && isServiceInstalled;

            // Continues only when all three hold: upgrade mode, no detected Exchange version, and
            // the feature installed locally. For example, a fresh install on a machine without
            // Exchange still returns Success.
            if ((!isUpgrading) || (!isNotAllowed))
            {
                return ActionResult.Success;
            }

            InstallerEnvironment.UserInteractionPerformer.InformUser(
                ResourcesStringsResourceProviderHelper.GetString_Installer_NoSupportedRenviliaVersionOnUpgrading(
                    InstallerEnvironment.ResourceProvider),
                InstallerMessageBoxIcon.Error);
            
            return ActionResult.UserExit;
        }
    }
}
