/*
 * Runs a sequence of installer steps and decides for each one whether it executes under the
 * installing user's token or the current process identity. It logs which identity was used.
 * Initializing the step properties also copies the force-install-server flag into the shared
 * installer environment, where other actions read it.
 */
using System;
using System.Collections.Generic;
using Enterprise.Common.Helpers.Win32;
using Enterprise.Common.Logging;
using Enterprise.Installation.CustomActions;
using Installation.CustomActions.ActionSteps;
using Microsoft.Deployment.WindowsInstaller;
using Enterprise.Common;

namespace Installation.CustomActions.Actions
{
    public abstract class RenviliaAggregatedAction : AggregatedAction<IRenviliaInstallerEnvironment, RenviliaActionProperties>
    {
        protected RenviliaAggregatedAction(IRenviliaInstallerEnvironment installerEnvironment,
            IEnumerable<IAggregatedActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties>> actionSteps)
            : base(installerEnvironment, actionSteps)
        {
        }

        protected override void InitializeActionStepProperties()
        {
            base.InitializeActionStepProperties();
            // Runs after the base initialization because it reads the properties that the base
            // call fills in.
            InstallerEnvironment.ForceInstallServer = ActionStepProperties.DoForceInstallServer;
        }

        protected override ActionResult InvokeStep(
            IAggregatedActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties> step,
            Func<IAggregatedActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties>, ActionResult> invokeStepCore)
        {
            var impersonationAwareStep = step as IImpersonationAwareActionStep;
            string currentStepName = step.GetType().Name;

            ActionResult result;

            // When the server install is forced, no step is impersonated.
            if (!ActionStepProperties.DoForceInstallServer)
            {
                // Steps that do not implement IImpersonationAwareActionStep are impersonated by
                // default; aware steps opt out by returning false from Impersonate.
                if (impersonationAwareStep == null || impersonationAwareStep.Impersonate)
                {
                    // The token comes from the process whose id is kept in the step properties;
                    // the using block disposes the impersonator even if the step throws.
                    using (new ProcessTokenImpersonator(ActionStepProperties.InstallingUserTokenHolderPid))
                    {
                        // Logged inside the using block, so the name reported is the identity in
                        // effect while the step runs.
                        Log("Step " + currentStepName + " will be executed with impersonation as " + CurrentIdentityName, EventSeverity.Info);

                        result = base.InvokeStep(step, invokeStepCore);
                    }
                    return result;
                }
            }

            Log("Step " + currentStepName + " will be executed without impersonation as " + CurrentIdentityName, EventSeverity.Info);

            return base.InvokeStep(step, invokeStepCore);
        }

        private static string CurrentIdentityName
        {
            get { return UserLoginExtractor.GetCurrentWindowsIdentityLogin(); }
        }

    }
}
