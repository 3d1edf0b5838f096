/*
 * Windows Installer entry points. Each [CustomAction] method passes the MSI session to
 * ExecuteWithInstallerEnvironment, builds the matching action inside the callback with the
 * supplied environment, calls Execute, and returns the resulting ActionResult to Windows
 * Installer. Some actions also read session properties directly or receive extra helper objects.
 * The exported entry name defaults to the method name, so renaming a method breaks the installer's
 * reference to it.
 */
using Enterprise.Common.Helpers.FlaggedEnum;
using Enterprise.Common.Helpers.Win32;
using Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;
using static Installation.CustomActions.CustomActionExecutor;

namespace Installation.CustomActions
{
    public static class CustomActions
    {
        /// <summary>
        /// SERVICE_FEATURE_NAME is read from the session inside the callback, when the executor
        /// runs it, and passed to the action unchanged.
        /// </summary>
        [CustomAction]
        public static ActionResult CheckIsUpgradeAllowedAction(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new CheckIsUpgradeAllowedAction(environment, session["SERVICE_FEATURE_NAME"]).Execute());

        [CustomAction]
        public static ActionResult CheckWatchdogEwsReadAccessRightsAction(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new CheckWatchdogEwsReadAccessRightsAction(environment).Execute());

        [CustomAction]
        public static ActionResult CreateServicePrincipalNameAction(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new CreateServicePrincipalNameAction(environment).Execute());

        [CustomAction]
        public static ActionResult DetectExchangeServerVersionAndFeaturesInstallabilityAction(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new DetectExchangeServerVersionAndFeaturesInstallabilityAction(environment).Execute());

        [CustomAction]
        public static ActionResult DetectIfDlpInstalledForUpgradeWarningMessageAction(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new DetectIfDlpInstalledForUpgradeWarningMessageAction(environment).Execute());

        [CustomAction]
        public static ActionResult InstallFinalizeActionsAfterServiceStart(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new InstallFinalizeActionsAfterServiceStart(environment).Execute());

        [CustomAction]
        public static ActionResult InstallFinalizeActionsBeforeServiceStart(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new InstallFinalizeActionsBeforeServiceStart(environment).Execute());

        /// <summary>
        /// The X64 entry points build their own action classes alongside the plain variants, so
        /// each variant is registered and invoked separately.
        /// </summary>
        [CustomAction]
        public static ActionResult InstallFinalizeActionsBeforeServiceStartX64(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new InstallFinalizeActionsBeforeServiceStartX64(environment).Execute());

        [CustomAction]
        public static ActionResult InstallInitializeActions(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new InstallInitializeActions(environment).Execute());

        [CustomAction]
        public static ActionResult InstallInitializeActionsX64(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new InstallInitializeActionsX64(environment).Execute());

        /// <summary>
        /// A new UacEnvironment is created on every call and handed to the action as its elevation
        /// helper.
        /// </summary>
        [CustomAction]
        public static ActionResult IsElevationRequiredAction(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new IsElevationRequiredAction(environment, new UacEnvironment()).Execute());

        [CustomAction]
        public static ActionResult IsRemoteSqlServerAction(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new IsRemoteSqlServerAction(environment).Execute());

        /// <summary>
        /// The method shares its name with the action class. In "new
        /// RegisterRenviliaKscPluginAction(...)" the name resolves to the type, so the action is
        /// constructed, not the method called.
        /// </summary>
        [CustomAction]
        public static ActionResult RegisterRenviliaKscPluginAction(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new RegisterRenviliaKscPluginAction(environment).Execute());

        /// <summary>
        /// The product version table name from Common.Constants is passed so the SQL connection
        /// check targets that table.
        /// </summary>
        [CustomAction]
        public static ActionResult RenviliaCheckSqlConnectionDataAction(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new RenviliaCheckSqlConnectionDataAction(environment, Common.Constants.ProductVersionTableName).Execute());

        [CustomAction]
        public static ActionResult RenviliaSaveAggregatedActionPropertiesAction(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new RenviliaSaveAggregatedActionPropertiesAction(environment).Execute());

        /// <summary>
        /// TARGET_FEATURE_NAME is passed as read from the session. REQUESTED_STATE must be text
        /// that EnumParser can turn into an InstallState value.
        /// </summary>
        [CustomAction]
        public static ActionResult SetFeatureRequestedStateAction(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new SetFeatureRequestedStateAction(environment, session["TARGET_FEATURE_NAME"], EnumParser.Parse<InstallState>(session["REQUESTED_STATE"])).Execute());

        [CustomAction]
        public static ActionResult WarnIfServerComponentsNotInstallableAction(Session session)
            => ExecuteWithInstallerEnvironment(session, environment => new WarnIfServerComponentsNotInstallableAction(environment).Execute());
    }
}
