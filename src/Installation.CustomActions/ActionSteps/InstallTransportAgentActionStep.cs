/*
 * Registers a transport agent during install, upgrade or repair, and removes it again on rollback.
 * The first constructor turns a set of owning features into a predicate over the installing
 * features and passes no transport service. The second accepts any predicate and an optional
 * transport service. ShouldExecute checks the forced-server flag first, then the install mode,
 * then the predicate. ExecuteAction and RollbackAction each obtain a new registrar from the base.
 */
using System;
using Installation.CustomActions.Actions;
using Enterprise.Common;
using Enterprise.Common.Localizing;
using Enterprise.Common.Helpers.FlaggedEnum;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class InstallTransportAgentActionStep : BaseTransportAgentActionStep
    {
        private readonly Func<RenviliaActionProperties, bool> _shouldExecute;
        private readonly TransportService? _transportService;

        /// <summary>
        /// For example, with owningFeatures set to Antispam, the step runs only when
        /// InstallingFeatures has the Antispam flag set.
        /// </summary>
        public InstallTransportAgentActionStep(Func<IResourceProvider, string> getAgentName, RenviliaFeatures owningFeatures, string agentFactoryTypeName, Func<IResourceProvider, string> progressBarExecutionDescriptionGetter, bool isFirstInAgentsQueue = false) :
            this(getAgentName, actionStepProperties => actionStepProperties.InstallingFeatures.IsFlagSet(owningFeatures), agentFactoryTypeName, progressBarExecutionDescriptionGetter, null, isFirstInAgentsQueue)
        {
        }

        /// <summary>
        /// A null transportService is passed through unchanged to both Install and Uninstall.
        /// </summary>
        public InstallTransportAgentActionStep(Func<IResourceProvider, string> getAgentName, Func<RenviliaActionProperties, bool> shouldExecute, string agentFactoryTypeName, Func<IResourceProvider, string> progressBarExecutionDescriptionGetter, TransportService? transportService = null, bool isFirstInAgentsQueue = false) :
            base(getAgentName, agentFactoryTypeName, progressBarExecutionDescriptionGetter, isFirstInAgentsQueue)
        {
            _shouldExecute = shouldExecute;
            _transportService = transportService;
        }

        public override bool ShouldExecute
        {
            get
            {
                // A forced server install suppresses agent registration, whatever the predicate
                // says.
                if (ActionStepEnvironment.Properties.DoForceInstallServer)
                {
                    return false;
                }

                // The mode check comes first, so the predicate is evaluated only on install,
                // upgrade or repair runs.
                return IsInstallOrUpgradeOrRepair && _shouldExecute(ActionStepEnvironment.Properties);
            }
        }

        public override Microsoft.Deployment.WindowsInstaller.ActionResult ExecuteAction()
        {
            // IsFirstInAgentsQueue, which comes from the constructor, is forwarded so that the
            // registrar can order this agent among the others.
            CreateAgentRegistrar().Install(IsFirstInAgentsQueue, _transportService);
            return Microsoft.Deployment.WindowsInstaller.ActionResult.Success;
        }

        public override void RollbackAction()
        {
            // Rollback uses the same transport service value that Install was given.
            CreateAgentRegistrar().Uninstall(_transportService);
        }
    }
}
