// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.Actions): the base of immediate custom actions.
using System;
using Enterprise.Common.Logging;
using Microsoft.Deployment.WindowsInstaller;

namespace Enterprise.Installation.CustomActions.Actions
{
    public enum ErrorHandlingMode
    {
        ReturnActionErrorOnException,
        HandledBySubclass
    }

    public abstract class InstallationCustomActionBase<TSessionManager, TInstallerEnvironment>
        where TSessionManager : SessionManager, new()
        where TInstallerEnvironment : IInstallerEnvironment
    {
        private readonly ErrorHandlingMode _errorHandlingMode;

        protected InstallationCustomActionBase(TInstallerEnvironment installerEnvironment, ErrorHandlingMode errorHandlingMode)
        {
            InstallerEnvironment = installerEnvironment;
            _errorHandlingMode = errorHandlingMode;
            SessionManager = new TSessionManager { Session = installerEnvironment.Session };
        }

        protected TInstallerEnvironment InstallerEnvironment { get; }

        protected TSessionManager SessionManager { get; }

        public ActionResult Execute()
        {
            if (_errorHandlingMode == ErrorHandlingMode.HandledBySubclass)
            {
                return ExecuteAction();
            }

            try
            {
                return ExecuteAction();
            }
            catch (Exception exception)
            {
                return InstallerEnvironment.Fail(this, exception);
            }
        }

        protected InstallationMode GetInstallationMode()
        {
            var session = InstallerEnvironment.Session;
            bool isInstalled = !string.IsNullOrEmpty(session["Installed"]);

            if (isInstalled && string.Equals(session["REMOVE"], "ALL", StringComparison.OrdinalIgnoreCase))
            {
                return InstallationMode.Uninstall;
            }
            if (!string.IsNullOrEmpty(session["PATCH"]))
            {
                return InstallationMode.Patching;
            }
            if (!isInstalled)
            {
                return string.IsNullOrEmpty(session["WIX_UPGRADE_DETECTED"]) ? InstallationMode.Install : InstallationMode.Upgrade;
            }
            if (!string.IsNullOrEmpty(session["REINSTALL"]))
            {
                return InstallationMode.Repair;
            }
            return session["UILevel"] == "2" && string.IsNullOrEmpty(session["ADDLOCAL"]) && string.IsNullOrEmpty(session["REMOVE"])
                ? InstallationMode.DoNotTouch
                : InstallationMode.Modify;
        }

        protected void Log(string message, EventSeverity severity) => InstallerEnvironment.Logger.Write(message, severity);

        protected abstract ActionResult ExecuteAction();
    }

    public abstract class EnterpriseActionBase : InstallationCustomActionBase<SessionManager, IInstallerEnvironment>
    {
        protected EnterpriseActionBase(IInstallerEnvironment installerEnvironment)
            : base(installerEnvironment, ErrorHandlingMode.ReturnActionErrorOnException)
        { }
    }
}
