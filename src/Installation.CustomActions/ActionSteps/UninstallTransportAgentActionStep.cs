using System;
using Installation.CustomActions.Actions;
using Enterprise.Common.Helpers.FlaggedEnum;

using Enterprise.Common.Localizing;
using ClusterAwareness.Interfaces;
using Enterprise.Installation.CustomActions;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    /// <summary>
    /// Represents action step for uninstalling transport agent
    /// </summary>
    internal sealed class UninstallTransportAgentActionStep : BaseTransportAgentActionStep
    {
        #region fields

        /// <summary>
        /// Evaluated lazily in ShouldExecute against the current action properties, not at
        /// construction.
        /// </summary>
        private readonly Func<RenviliaActionProperties, bool> _shouldExecute;
        /// <summary>
        /// Null means the agent is handled for all transport services rather than for one. The same
        /// value is passed to both Uninstall and Install, so rollback restores the same scope.
        /// </summary>
        private readonly TransportService? _transportService;

        #endregion

        #region constructor

        /// <summary>
        /// Initialize a new instance of the <see cref="UninstallTransportAgentActionStep"/> class.
        /// </summary>
        /// <param name="getAgentName">Gets Agent name.</param>
        /// <param name="features">Required to execute the step.</param>
        /// <param name="isFirstInAgentsQueue">if set to <c>true</c> - agent is attached first to other agents.</param>
        /// <param name="agentFactoryTypeName">Name of the agent factory type.</param>
        public UninstallTransportAgentActionStep(Func<IResourceProvider, string> getAgentName, RenviliaFeatures features, string agentFactoryTypeName, bool isFirstInAgentsQueue = false)
            : this(getAgentName,
                   actionProperties => actionProperties.InstallingFeatures.IsFlagSet(features),
                   agentFactoryTypeName,
                   null,
                   isFirstInAgentsQueue)
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="UninstallTransportAgentActionStep"/> class.
        /// </summary>
        /// <param name="getAgentName">Gets Agent name.</param>
        /// <param name="shouldExecute">Allows to define whether the action should be executed.</param>
        /// <param name="isFirstInAgentsQueue">if set to <c>true</c> - agent is attached first to other agents.</param>
        /// <param name="agentFactoryTypeName">Name of the agent factory type.</param>
        /// <param name="transportService">The transport service this agent is bound to, or null if the agent should be installed for all services</param>
        public UninstallTransportAgentActionStep(Func<IResourceProvider, string> getAgentName,
                                                 Func<RenviliaActionProperties, bool> shouldExecute,
                                                 string agentFactoryTypeName,
                                                 TransportService? transportService = null,
                                                 bool isFirstInAgentsQueue = false)
            : base(getAgentName,agentFactoryTypeName,  resourceProvider => string.Empty, isFirstInAgentsQueue)
        {
            _shouldExecute = shouldExecute;
            _transportService = transportService;
        }

        #endregion constructor

        #region IAggregatedActionStep implementation

        /// <summary>
        /// Gets a value indicating whether this instance should execute.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance should execute; otherwise, <c>false</c>.
        /// </returns>
        public override bool ShouldExecute
        {
            get
            {
                // A forced server install skips this step entirely, even during delete, upgrade or
                // repair.
                if (Properties.DoForceInstallServer)
                {
                    return false;
                }
                // Runs on delete, upgrade or repair, and only if the predicate also holds. The
                // feature-based constructor builds that predicate as an IsFlagSet test of
                // InstallingFeatures.
                return (IsDelete || IsUpgrade || IsRepair) &&
                       _shouldExecute(ActionStepEnvironment.Properties);
            }
        }

        /// <summary>
        /// Gets action result.
        /// </summary>
        /// <returns>Action result.</returns>
        public override ActionResult ExecuteAction()
        {
            // A new registrar is created for each call, so nothing carries over from earlier
            // calls.
            CreateAgentRegistrar().Uninstall(_transportService);
            return ActionResult.Success;
        }

        public override void RollbackAction()
        {
            // Rollback registers the agent again with the same queue-first flag and transport
            // service the step was built with. This puts its registration back the way the
            // uninstall found it.
            CreateAgentRegistrar().Install(IsFirstInAgentsQueue, _transportService);
        }

        #endregion IAggregatedActionStep implementation
    }
}
