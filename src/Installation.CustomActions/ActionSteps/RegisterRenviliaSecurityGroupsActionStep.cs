using System;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class RegisterRenviliaSecurityGroupsActionStep : RenviliaActionStepBase
    {
        public override ActionResult ExecuteAction()
        {
            throw new NotImplementedException();
        }
    }
}
