using System;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class DeleteMovedAssembliesForUpgradeActionStep : RenviliaActionStepBase
    {
        public override ActionResult ExecuteAction()
        {
            throw new NotImplementedException();
        }
    }
}
