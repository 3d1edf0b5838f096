/*
 * Defines the 64-bit initializing steps that remove existing components from Exchange:
 * unregistering the administration console and uninstalling the antispam SMTP, DLP, antivirus,
 * routing antispam and frontend CAS transport agents.
 */
using Enterprise.Common.Localizing;
using Enterprise.Installation.CustomActions;
using Enterprise.Installation.CustomActions.ActionSteps;
using Installation.CustomActions.ActionSteps;

namespace Installation.CustomActions.Actions
{
    /// <summary>
    /// Sealed and stateless; all work comes from the step objects handed to
    /// RenviliaAggregatedAction.
    /// </summary>
    public sealed class InstallInitializeActionsX64 : RenviliaAggregatedAction
    {
        /// <summary>
        /// Only the antispam SMTP agent is passed isFirstInAgentsQueue: true. The DLP agent has its
        /// own step that takes just a name. The frontend CAS step is gated by
        /// IsFrontendCasAgentInstallationMeaningful and TransportService.Frontend instead of a
        /// feature flag, mirroring how the finalize list installs it.
        /// </summary>
        public InstallInitializeActionsX64(IRenviliaInstallerEnvironment installerEnvironment)
            : base(installerEnvironment, new IAggregatedActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties>[]
                                     {
                                         new AdminConsoleUnregistrationActionStep(),
                                         new UninstallTransportAgentActionStep(resourceProvider => resourceProvider.GetString_Installer_AntispamFilterAgentName(), RenviliaFeatures.Antispam, TransportAgentInformation.AntispamSmtpAgentFactoryTypeName, isFirstInAgentsQueue: true),
                                         new UninstallDlpAgentActionStep(resourceProvider => resourceProvider.GetString_Installer_DlpFilterAgentName()),
                                         new UninstallTransportAgentActionStep(resourceProvider => resourceProvider.GetString_Installer_AntivirusFilterAgentName(), RenviliaFeatures.AntivirusTransport, TransportAgentInformation.AntivirusAgentFactoryTypeName, isFirstInAgentsQueue: false),
                                         new UninstallTransportAgentActionStep(resourceProvider => resourceProvider.GetString_Installer_RoutingAntispamFilterAgentName(), RenviliaFeatures.Antispam, TransportAgentInformation.AntispamRoutingAgentFactoryTypeName, isFirstInAgentsQueue: false),
                                         new UninstallTransportAgentActionStep(resourceProvider => resourceProvider.GetString_Installer_FrontendCasAgentName(), actionStepProperties => actionStepProperties.IsFrontendCasAgentInstallationMeaningful(), TransportAgentInformation.FrontendCasAgentFactoryTypeName, TransportService.Frontend, false),
                                     })
        {
        }
    }
}
