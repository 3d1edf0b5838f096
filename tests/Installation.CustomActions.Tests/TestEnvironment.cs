using System;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.Tests
{
    /// <summary>
    /// What several tests share: the folder of the stand-in programs and deferred actions run as Windows Installer runs them.
    /// </summary>
    internal static class TestEnvironment
    {
        /// <summary>
        /// Source returns this file's compile-time path, so stubs/bin is found relative to the
        /// source tree, not the working directory. The tree must exist where the tests run.
        /// </summary>
        public static string StubsBin { get; } = Path.GetFullPath(Source() + "/../../../stubs/bin");

        // A session object of its own, the run mode and CustomActionData = the property named after the action.
        public static ActionResult RunDeferred(TestPackage package, Func<Session, ActionResult> action, InstallRunMode mode)
        {
            package.Session["CustomActionData"] = package[action.Method.Name];
            package.Session.SetMode(mode, true);
            // The mode is cleared in finally, so a throwing action does not leave it set for the
            // next call.
            try
            {
                // With ownsHandle false, disposing this wrapper leaves the package session open.
                using (var session = Session.FromHandle(package.Session.Handle, false))
                {
                    return action(session);
                }
            }
            finally
            {
                package.Session.SetMode(mode, false);
            }
        }

        // The installer environment of a package with these lines, as the entry points make it.
        public static void Run(Action<IRenviliaInstallerEnvironment> action, params string[] lines)
        {
            using (var package = new TestPackage(lines))
            {
                CustomActionExecutor.ExecuteWithInstallerEnvironment(package.Session, environment =>
                {
                    action(environment);
                    return ActionResult.Success;
                });
            }
        }

        private static string Source([CallerFilePath] string path = "") => path;
    }
}
