/*
 * Opens an installer session over a temporary file that holds the given lines and collects every
 * message the installer shows through an external UI handler. The static constructor points the
 * Mono registry at a folder for this process before any instance is made. Dispose clears the
 * handler, closes the session and deletes the file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.Tests
{
    /// <summary>
    /// A package of the Windows Installer stand-in opened as a session, with the message boxes it shows.
    /// </summary>
    internal sealed class TestPackage : IDisposable
    {
        private readonly string _path;

        static TestPackage()
        {
            // Mono keeps the registry in a folder: tests get their own.
            Environment.SetEnvironmentVariable(
                "MONO_REGISTRY_PATH",
                Path.Combine(Path.GetTempPath(), "renvilia-tests-" + Process.GetCurrentProcess().Id, "registry"));
        }

        public TestPackage(params string[] lines)
        {
            _path = Path.GetTempFileName();
            File.WriteAllLines(_path, lines);
            Session = Installer.OpenPackage(_path, true);
            // The external UI handler is set for the whole process, so the package opened last
            // receives the messages; every message is answered with OK.
            Installer.SetExternalUI(
                new ExternalUIHandler((type, message, buttons, icon, defaultButton) =>
                {
                    Messages.Add(type + ": " + message);
                    return MessageResult.OK;
                }),
                InstallLogModes.FatalExit | InstallLogModes.Error | InstallLogModes.Warning | InstallLogModes.User);
        }

        public Session Session { get; }

        public List<string> Messages { get; } = new List<string>();

        public string this[string property] => Session[property];

        public void Dispose()
        {
            Installer.SetExternalUI((ExternalUIHandler)null, InstallLogModes.None);
            Session.Close();
            File.Delete(_path);
        }
    }
}
