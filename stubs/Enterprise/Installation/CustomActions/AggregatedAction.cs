// Stand-in for the maker's platform (Enterprise.Installation.CustomActions): a deferred action that runs a list of steps.
using System;
using System.Collections.Generic;
using Enterprise.Common.Logging;
using Microsoft.Deployment.WindowsInstaller;

namespace Enterprise.Installation.CustomActions
{
    public abstract class AggregatedAction<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        private readonly IEnumerable<IAggregatedActionStep<TInstallerEnvironment, TActionProperties>> _actionSteps;

        protected AggregatedAction(TInstallerEnvironment installerEnvironment, IEnumerable<IAggregatedActionStep<TInstallerEnvironment, TActionProperties>> actionSteps)
        {
            InstallerEnvironment = installerEnvironment;
            _actionSteps = actionSteps;
        }

        protected TInstallerEnvironment InstallerEnvironment { get; private set; }

        protected TActionProperties ActionStepProperties { get; private set; }

        public ActionResult Execute()
        {
            throw new NotImplementedException();
        }

        protected void Log(string message, EventSeverity severity)
        {
            InstallerEnvironment.Logger.Write(message, severity);
        }

        protected virtual void InitializeActionStepProperties()
        {
            throw new NotImplementedException();
        }

        protected virtual ActionResult InvokeStep(IAggregatedActionStep<TInstallerEnvironment, TActionProperties> step, Func<IAggregatedActionStep<TInstallerEnvironment, TActionProperties>, ActionResult> invokeStepCore)
        {
            return invokeStepCore(step);
        }
    }
}
