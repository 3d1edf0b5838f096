/*
 * Defines the initializing install action. It first grants the logon-as-service right and checks
 * Exchange assembly redirection, then handles three Exchange services under conditions. It then
 * shuts down the watchdog, the test host and the agent, checks file locks, clears the installation
 * folder, and deletes stored antivirus, antispam and antiphishing bases and the DLP bootstrap
 * folder.
 */
using Enterprise.Common.Helpers.FlaggedEnum;
using Enterprise.Installation.CustomActions;
using Enterprise.Installation.CustomActions.ActionSteps;
using Installation.CustomActions.ActionSteps;

namespace Installation.CustomActions.Actions
{
    public sealed class InstallInitializeActions : RenviliaAggregatedAction
    {
        /// <summary>
        /// Feature set tested with IsFlagSet in the MSExchangeTransport predicate below; adding a
        /// transport-side feature here makes installing it trigger that service step too.
        /// </summary>
        private const RenviliaFeatures FeaturesRequiringExchangeTransportServiceRestart =
            RenviliaFeatures.Antispam | RenviliaFeatures.AntivirusTransport | RenviliaFeatures.Dlp;

        /// <summary>
        /// Each service step takes a Windows service name and a predicate over the action
        /// properties, and every predicate is false under DoForceInstallServer. MSExchangeIS is
        /// handled only when lite install is not forced, the mode is not Install and the mailbox
        /// antivirus feature is being installed, so a fresh Install never matches. All three
        /// service steps come before the process shutdowns, CheckFilesLockActionStep and the folder
        /// clearing in the array.
        /// </summary>
        public InstallInitializeActions(IRenviliaInstallerEnvironment installerEnvironment)
            : base(
                installerEnvironment, new IAggregatedActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties>[]
                                          {
                                              new CreateLogonAsServiceRightActionStep(),
                                              new CheckExchangeAssemblyRedirectionNotBroken(),
                                              new ThirdPartyServiceStopperOnExecuteAndStarterOnCommitActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties>("MSExchangeIS", properties => !properties.DoForceInstallServer && !properties.DoForceLiteInstall && properties.InstallationMode != InstallationMode.Install && properties.InstallingFeatures.IsFlagSet(RenviliaFeatures.AntivirusMailbox)),
                                              new ThirdPartyServiceStopperOnExecuteAndStarterOnCommitActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties>("MSExchangeTransport", properties => !properties.DoForceInstallServer && properties.InstallingFeatures.IsFlagSet(FeaturesRequiringExchangeTransportServiceRestart)),
                                              new ThirdPartyServiceStopperOnExecuteAndStarterOnCommitActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties>("MSExchangeFrontEndTransport", properties => !properties.DoForceInstallServer && properties.IsFrontendCasAgentInstallationMeaningful()),
                                              
                                              new UnregisterKscConnectorActionStep(),
                                              new ShutdownWatchdogServiceActionStep(),
                                              new ShutdownTestHostProcessActionStep(),
                                              new RestartNagentInOrderToReleaseAssembliesActionStep(),
                                              new CheckFilesLockActionStep(),
                                              new ClearInstallationFolderBeforeInstallationActionStep(), 
                                              new DeleteAntivirusBasesOnUpgradeOrRepairActionStep(),
                                              new DeleteAntispamBasesOnUpgradeOrRepairActionStep(),
                                              new DeleteAntiphishingBasesOnUpgradeOrRepairActionStep(),
                                              new DeleteDlpBootstrapFolderOnUpgradeActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties>(),
                                          })
        {
        }
    }
}
