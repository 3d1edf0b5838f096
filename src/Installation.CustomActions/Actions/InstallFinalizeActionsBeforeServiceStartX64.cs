/*
 * Lists the 64-bit finalizing steps: registering the administration console, then installing four
 * Exchange transport agents, each tied to a feature flag or a predicate and to a factory type name
 * from TransportAgentInformation.
 */
using Enterprise.Common.Localizing;
using Enterprise.Installation.CustomActions;
using Enterprise.Installation.CustomActions.ActionSteps;
using Installation.CustomActions.ActionSteps;

namespace Installation.CustomActions.Actions
{
    public sealed class InstallFinalizeActionsBeforeServiceStartX64 : RenviliaAggregatedAction
    {
        /// <summary>
        /// The array comes from a static helper because an argument to a base constructor cannot
        /// reference instance members.
        /// </summary>
        public InstallFinalizeActionsBeforeServiceStartX64(IRenviliaInstallerEnvironment installerEnvironment)
            : base(installerEnvironment, ActionSteps())
        {
        }

        /// <summary>
        /// Each agent step receives its display name and status message as lambdas over a resource
        /// provider, so the localized strings are fetched by the step and not here. Both antispam
        /// agents, routing and SMTP, depend on the same Antispam feature.
        /// </summary>
        private static IAggregatedActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties>[] ActionSteps()
        {
            // The final argument is true only for the antispam SMTP agent, the same agent that
            // InstallInitializeActionsX64 uninstalls with isFirstInAgentsQueue: true. The frontend
            // CAS agent gets TransportService.Frontend instead, and it is gated by
            // IsFrontendCasAgentInstallationMeaningful rather than by a feature flag.
            return new IAggregatedActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties>[]
                {
                    new AdminConsoleRegistrationActionStep(),

                    new InstallTransportAgentActionStep(
                        resourceProvider => resourceProvider.GetString_Installer_RoutingAntispamFilterAgentName(),
                        RenviliaFeatures.Antispam,
                        TransportAgentInformation.AntispamRoutingAgentFactoryTypeName,
                        resourceProvider => resourceProvider.GetString_Installer_ActionStatusMessageInstallAntispamAction(),
                        false),

                    new InstallTransportAgentActionStep(
                        resourceProvider => resourceProvider.GetString_Installer_AntivirusFilterAgentName(),
                        RenviliaFeatures.AntivirusTransport,
                        TransportAgentInformation.AntivirusAgentFactoryTypeName,
                        resourceProvider => resourceProvider.GetString_Installer_ActionStatusMessageInstallTransportAction(),
                        false),

                    new InstallTransportAgentActionStep(
                        resourceProvider => resourceProvider.GetString_Installer_AntispamFilterAgentName(),
                        RenviliaFeatures.Antispam,
                        TransportAgentInformation.AntispamSmtpAgentFactoryTypeName,
                        resourceProvider => resourceProvider.GetString_Installer_ActionStatusMessageInstallAntispamAction(),
                        true),

                    new InstallTransportAgentActionStep(
                        resourceProvider => resourceProvider.GetString_Installer_FrontendCasAgentName(),
                        actionStepProperties => actionStepProperties.IsFrontendCasAgentInstallationMeaningful(),
                        TransportAgentInformation.FrontendCasAgentFactoryTypeName,
                        resourceProvider => resourceProvider.GetString_Installer_ActionStatusMessageInstallFrontendCasAction(),
                        TransportService.Frontend),
                };
        }
    }
}
