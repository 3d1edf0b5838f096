/*
 * Serves as the shared base for steps that install or uninstall an Exchange transport agent. Each
 * subclass passes in delegates for the localized agent name and progress text, the agent factory
 * type name, and a queue-position flag. The two delegates are run against the environment's
 * resource provider each time they are read, so the text always follows the current provider.
 * CreateAgentRegistrar combines the stored values with the installation path, the agent assembly
 * file name, the logger and the detected Exchange version to build an AgentRegistrar.
 */
using System;
using System.IO;
using Enterprise.Common.Localizing;

namespace Installation.CustomActions.ActionSteps
{
    public class BaseTransportAgentActionStep : RenviliaActionStepBase
    {
        private readonly Func<IResourceProvider, string> _getAgentName;
        private readonly string _agentFactoryTypeName;
        private readonly Func<IResourceProvider, string> _progressBarExecutionDescriptionGetter;

        protected BaseTransportAgentActionStep(Func<IResourceProvider, string> getAgentName, 
            string agentFactoryTypeName, 
            Func<IResourceProvider, string> progressBarExecutionDescriptionGetter, 
            bool isFirstInAgentsQueue)
        {
            _getAgentName = getAgentName;
            _agentFactoryTypeName = agentFactoryTypeName;
            _progressBarExecutionDescriptionGetter = progressBarExecutionDescriptionGetter;
            IsFirstInAgentsQueue = isFirstInAgentsQueue;
        }

        public override string ExecuteProgressBarText => _progressBarExecutionDescriptionGetter(ActionStepEnvironment.ResourceProvider);

        public override string ToString()
        {
            // Adds the localized agent name to the base text, which tells apart several agent
            // steps of the same class, for example in logs.
            return base.ToString() + ": " + AgentName;
        }

        private string AgentName => _getAgentName(ActionStepEnvironment.ResourceProvider);

        /// <summary>
        /// Set only by the constructor; subclasses pass it to AgentRegistrar.Install when they put
        /// an agent back.
        /// </summary>
        protected bool IsFirstInAgentsQueue { get; private set; }

        /// <summary>
        /// Builds a new registrar on each call. The agent assembly path is the installation path
        /// joined with TransportAgentInformation.AgentAssemblyName.
        /// </summary>
        protected Installation.CustomActions.ExchangeHelpers.AgentRegistrar CreateAgentRegistrar()
        {
            return new Installation.CustomActions.ExchangeHelpers.AgentRegistrar(AgentName,
                Path.Combine(ActionStepEnvironment.Properties.InstallationPath,
                    TransportAgentInformation.AgentAssemblyName),
                _agentFactoryTypeName,
                ActionStepEnvironment.InstallerEnvironment.Logger,
                ActionStepEnvironment.Properties.ExchangeServerVersionAndRoles.Version);
        }
    }
}
