using System;
using Enterprise.Common;
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;
using Enterprise.Installation.CustomActions.ActionSteps;
using Enterprise.Resources.Strings;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public class CreateWindowsEventLogActionStep : RenviliaActionStepBase
    {
        public override bool Impersonate => false;

        public override bool ShouldExecute
        {
            get { return IsInstallOrUpgrade; }
        }

        public override ActionResult ExecuteAction()
        {
            const string logSource = "KSCM8";
            // The same constant is passed as both the second and third arguments.
            if (!EventLogCreator.TryCreateEventSource("Application", logSource, logSource))
            {
                throw new ApplicationException(InstallerEnvironment.ResourceProvider.GetString_Installation_EventLogCreation_CommonError());
            }

            const string logDisplayName = "Daldario Security for Exchange Servers";
            const string logCopyrights = "RENVILIA";
            // Runs only after the source exists, because a failed source creation has already
            // thrown.
            if (!EventLogCreator.EnsureEventLogConfigured(logDisplayName, logCopyrights, logSource))
            {
                throw new ApplicationException(InstallerEnvironment.ResourceProvider.GetString_Installation_EventLogCreation_CommonError());
            }

            return ActionResult.Success;
        }
    }
}
