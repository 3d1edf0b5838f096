/*
 * Runs a custom action callback inside an installer environment built from a Windows Installer
 * session. The session is wrapped, a logger and a progress consumer come from a disposable
 * services factory, and all of them go into the environment passed to the callback. The factory is
 * disposed once the callback returns or throws.
 */
using System;
using Enterprise.Installation.CustomActions;
using Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;
using Resources.Strings;
using SessionManager = Installation.CustomActions.Actions.SessionManager;
using StringResourcesProviderFactory = Resources.Strings.StringResourcesProviderFactory;

namespace Installation.CustomActions
{
    public static class CustomActionExecutor
    {
        public static ActionResult ExecuteWithInstallerEnvironment(Session session, Func<IRenviliaInstallerEnvironment, ActionResult> action)
        {
            using (var installerServicesFactory = new InstallerServicesFactory())
            {
                var installerSession = new InstallerSession(session);
                var logger = installerServicesFactory.CreateLogger(session);
                // The progress consumer gets its own SessionManager, but it holds the same wrapped
                // session instance that the environment receives.
                var consumer = installerServicesFactory.CreateInstallationProgressConsumer<RenviliaActionProperties>(session, new SessionManager { Session = installerSession });
                var environment = new RenviliaInstallerEnvironment(installerSession, logger, consumer, new StringResourcesProviderFactory());
                return action(environment);
            }
        }
    }
}
