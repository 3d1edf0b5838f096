using System;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class ResetAccessRightsCacheForWatchdogAccountActionStep : RenviliaActionStepBase
    {
        public override ActionResult ExecuteAction()
        {
            throw new NotImplementedException();
        }
    }
}
