// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.Actions): writes the deferred actions' properties.
using System;
using System.Linq;
using Enterprise.Common.DatabaseAccess;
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
        { }

        protected override ActionResult ExecuteAction()
        {
            var session = InstallerEnvironment.Session;
            var previousVersion = session["PREVIOUS_VERSION"];
            var properties = new TActionProperties
            {
                InstallationMode = GetInstallationMode(),
                InstallationPath = session["INSTALLDIR"],
                DataPath = session["DATADIR"],
                TempFolder = session["TempFolder"],
                Culture = InstallerEnvironment.ResourceProvider.Culture,
                InstallingVersion = new Version(SessionManager.ProductVersion),
                PreviousInstalledVersion = string.IsNullOrEmpty(previousVersion) ? null : new Version(previousVersion),
                ServiceAccount = SessionManager.ServiceAccount
            };

            FillProperties(properties);

            properties.DatabaseConnectionParameters = new ConnectionParameters(properties.SqlServer, properties.DatabaseName, properties.SqlAdditionalConnectionParameters);
            properties.ConnectionDataForDatabaseCreation = new SqlConnectionData
            {
                ServerName = properties.SqlServer,
                DatabaseName = properties.DatabaseName,
                AdditionalConnectionParameters = properties.SqlAdditionalConnectionParameters
            };

            var data = ActionPropertiesSerializer.Serialize(properties);
            foreach (var action in typeof(TActionProperties).Assembly.GetTypes().Where(type => !type.IsAbstract && typeof(AggregatedAction<TInstallerEnvironment, TActionProperties>).IsAssignableFrom(type)))
            {
                session[action.Name] = data;
            }
            return ActionResult.Success;
        }

        protected abstract void FillProperties(TActionProperties properties);

        protected static bool IsFeatureActive(InstallationMode installationMode, FeatureInfo feature)
            => installationMode == InstallationMode.Uninstall || installationMode == InstallationMode.ForceUninstall
                ? feature.CurrentState == InstallState.Local
                : installationMode != InstallationMode.Patching && installationMode != InstallationMode.DoNotTouch
                    && (feature.RequestState == InstallState.Local || (feature.CurrentState == InstallState.Local && feature.RequestState == InstallState.Unknown));
    }
}
