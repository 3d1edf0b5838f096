// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.Actions): writes the deferred actions' properties.
using System;
using Microsoft.Deployment.WindowsInstaller;

namespace Enterprise.Installation.CustomActions.Actions
{
    public abstract class SaveAggregatedActionPropertiesAction<TSessionManager, TActionProperties, TInstallerEnvironment> : InstallationCustomActionBase<TSessionManager, TInstallerEnvironment>
        where TSessionManager : SessionManager, new()
        where TActionProperties : CommonActionProperties, new()
        where TInstallerEnvironment : IInstallerEnvironment
    {
        protected SaveAggregatedActionPropertiesAction(TInstallerEnvironment installerEnvironment)
            : base(installerEnvironment, ErrorHandlingMode.ReturnActionErrorOnException)
        {
        }

        protected override ActionResult ExecuteAction()
        {
            throw new NotImplementedException();
        }

        protected abstract void FillProperties(TActionProperties properties);

        protected static bool IsFeatureActive(InstallationMode installationMode, FeatureInfo feature)
        {
            throw new NotImplementedException();
        }
    }
}
