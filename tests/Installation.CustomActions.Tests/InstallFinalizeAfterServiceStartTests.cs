/*
 * Runs InstallFinalizeActionsAfterServiceStart as a deferred action in Scheduled, Commit and
 * Rollback modes, for uninstall, failed uninstall, install and patch. The constructor creates five
 * empty files under Install and Data in a temp folder. It also writes a directory LDIF with an
 * administrators group holding the current user, a profile list naming this host and mail2, and a
 * deployment-information entry under this host. Package saves the aggregated properties first and
 * then tracks the process whose PID those properties carry. Dispose kills that process if it is
 * still alive, removes the registry keys and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Enterprise.Common;
using Enterprise.Installation.CustomActions;
using Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using Xunit;
using static Installation.CustomActions.Tests.TestEnvironment;

namespace Installation.CustomActions.Tests
{
    public class InstallFinalizeAfterServiceStartTests : IDisposable
    {
        /// <summary>
        /// Suffix for DNs in the Global container. The trailing newline ends the LDIF line it
        /// closes.
        /// </summary>
        private const string Global = ",CN=Global,CN=Renvilia,CN=Services,CN=Configuration,DC=test\n";
        private const string SnapIn = @"SOFTWARE\Microsoft\MMC\SnapIns\FX:{ccf061c4-b4b1-405f-9af6-e04741f5e7e3}";
        private const string Ksc = @"SOFTWARE\NorveVia\Components\34\1103\1.0.0.0";
        private const string Link = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{3E2A6F41-7C58-4B0D-9A16-D52B8E74C0F3}";
        private const string Services = @"SYSTEM\CurrentControlSet\Services\";
        private const string Counters = Services + "Renvilia Antispam";
        private static readonly RegistryKey Machine = Registry.LocalMachine;
        private static readonly string Host = HostAndDomainEnvironment.FullMachineName;
        /// <summary>
        /// Paths relative to the temp folder. Remaining reports the ones still present, in this
        /// order.
        /// </summary>
        private static readonly string[] Files = { "Data/store/s", "Data/bases/b", "Install/bin/a.dll", "Install/Configuration/c", "Install/logs/l" };
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        private readonly string _directory = Environment.GetEnvironmentVariable("RENVILIA_DIRECTORY");
        /// <summary>
        /// Set by Package, so only the holder from the most recent package is tracked.
        /// </summary>
        private Process _holder;

        public InstallFinalizeAfterServiceStartTests()
        {
            foreach (var file in Files.Select(Full))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, "");
            }
            // The current user's entry is a member of Renvilia Administrators. The profile lists
            // this host and mail2. The deployment entry is named under CN=<host>.
            File.WriteAllText(Full("ldif"), "dn: DC=test\nobjectClass: domainDNS\n\ndn: CN=Renvilia Administrators,DC=test\nobjectClass: group\n"
                + "cn: Renvilia Administrators\nobjectSid: S-1-5-21-7-500\nmember: CN=me,DC=test\n\ndn: CN=me,DC=test\nobjectSid: S-1-5-21-7-1001\nsAMAccountName: " + Environment.UserName
                + "\n\ndn: CN=IProfilesListSubset_9.0.0.0" + Global + "msDS-Settings: <IProfilesListSubset><Profiles><IProfileSettings><Servers><String>" + Host
                + "</String><String>mail2</String></Servers></IProfileSettings></Profiles></IProfilesListSubset>\n\ndn: CN=IRenviliaDeploymentInformation_9.0.0.0,CN=" + Host + Global);
            Environment.SetEnvironmentVariable("RENVILIA_DIRECTORY", Full("ldif"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("RENVILIA_DIRECTORY", _directory);
            // throwOnMissing false lets Dispose remove every key whether or not the test created
            // it.
            Array.ForEach(new[] { @"SOFTWARE\DaldarioLab", SnapIn, Ksc, Link, Services + "klnagent", Counters }, key => Machine.DeleteSubKeyTree(key, false));
            // Null-conditional so that Dispose also works when no package was built or the holder
            // has already exited.
            if (_holder?.HasExited == false)
            {
                _holder.Kill();
            }
            Directory.Delete(_folder, true);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void UninstallRemovesTheServerAndCommitMarksKeptDataAndEndsTheHolder(bool keep)
        {
            // These keys must be gone after the scheduled uninstall.
            Machine.CreateSubKey(Counters).Close();
            Machine.CreateSubKey(SnapIn).Close();
            using (var package = Package("Antispam Local Absent", "Installed=1", "REMOVE=ALL", "KEEPCONFIGURATIONANDDATABASEAFTERUNINSTALL=" + (keep ? 1 : 0)))
            {
                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallFinalizeActionsAfterServiceStart, InstallRunMode.Scheduled));
                // Keeping data spares only the store and configuration files. Without it every
                // file is removed, giving "".
                Assert.Equal(keep ? "Data/store/s Install/Configuration/c" : "", Remaining());
                // The host stays in the profile list, and the deployment entry stays in the
                // directory, only when data is kept.
                Assert.Equal(keep, File.ReadAllText(Full("ldif")).Contains("<String>" + Host));
                Assert.Equal(keep, File.ReadAllText(Full("ldif")).Contains("IRenviliaDeploymentInformation"));
                // The null-coalescing expression is null only when both the counters key and the
                // snap-in key were deleted.
                Assert.Null(Machine.OpenSubKey(Counters) ?? Machine.OpenSubKey(SnapIn));

                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallFinalizeActionsAfterServiceStart, InstallRunMode.Commit));
                // Commit writes the kept-data flag "1" only when data was kept. The ProductFolders
                // key must exist in both cases for GetValue to be reached.
                Assert.Equal(keep ? "1" : null, Machine.OpenSubKey(@"SOFTWARE\DaldarioLab\Renvilia\ProductFolders").GetValue("ConfigurationAndDataWasKeptFromLastInstallation"));
                // Commit must end the token holder within five seconds.
                Assert.True(_holder.WaitForExit(5000));
            }
        }

        [Fact]
        public void AFileInUseFailsTheUninstallAndRollbackRestoresTheFolders()
        {
            using (var package = Package("Antispam Local Absent", "Installed=1", "REMOVE=ALL"))
            using (File.Open(Full(Files[2]), FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.Equal(ActionResult.Failure, RunDeferred(package, CustomActions.InstallFinalizeActionsAfterServiceStart, InstallRunMode.Scheduled));
                Assert.False(Directory.Exists(Full("Data")));

                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallFinalizeActionsAfterServiceStart, InstallRunMode.Rollback));
                // Rollback restores the first four files (store, bases, bin and configuration).
                // The logs file stays absent.
                Assert.Equal(string.Join(" ", Files.Take(4)), Remaining());
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void InstallInformsKscAndCommitFixesTheLinkDropsBackupsReportsAPatch(bool patch)
        {
            // An outdated uninstall string that Commit must rewrite.
            Machine.CreateSubKey(Link).SetValue("UninstallString", "old");
            // The klnagent service key exists. A fresh install marks ConnInstalled as 1 under the
            // Ksc key, while a patch leaves that key untouched.
            Machine.CreateSubKey(Services + "klnagent").SetValue("RenviliaStatus", "Running");
            Directory.CreateDirectory(Full("ProductFolders/x"));
            // The patch case has AdminConsole installed with PATCH set. The install case requests
            // Antispam, which goes from Absent to Local.
            using (var package = patch ? Package("AdminConsole Local Local", "Installed=1", "PATCH=p") : Package("Antispam Absent Local"))
            {
                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallFinalizeActionsAfterServiceStart, InstallRunMode.Scheduled));
                Assert.Equal(patch ? null : (object)1, Machine.OpenSubKey(Ksc)?.GetValue("ConnInstalled"));

                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallFinalizeActionsAfterServiceStart, InstallRunMode.Commit));
                // Commit rewrites the uninstall string to an MsiExec /X command for the product
                // code.
                Assert.StartsWith("MsiExec.exe /X{3E2A6F41", (string)Machine.OpenSubKey(Link).GetValue("UninstallString"));
                Assert.False(Directory.Exists(Full("ProductFolders")));
                // Only a patch run reports the patch success message.
                Assert.Equal(patch, package.Messages.Contains("User: The patch has been installed successfully."));
            }
        }

        private TestPackage Package(string feature, params string[] lines)
        {
            // The caller's lines come first, followed by the feature line and fixed properties.
            // INSTALLDIR, DATADIR and TempFolder all point into the temp folder.
            var package = new TestPackage(lines.Concat(new[] { "feature " + feature, "ProductVersion=9.0.0.0", "INSTALLDIR=" + Full("Install"), "DATADIR=" + Full("Data"), "TempFolder=" + _folder }).ToArray());
            Assert.Equal(ActionResult.Success, CustomActions.RenviliaSaveAggregatedActionPropertiesAction(package.Session));
            // The property named after the deferred action holds the serialized properties. Its
            // InstallingUserTokenHolderPid identifies the process Commit is expected to end.
            _holder = Process.GetProcessById(ActionPropertiesSerializer.Deserialize<RenviliaActionProperties>(package["InstallFinalizeActionsAfterServiceStart"]).InstallingUserTokenHolderPid);
            return package;
        }

        /// <summary>
        /// For example, after a kept uninstall this gives "Data/store/s Install/Configuration/c".
        /// </summary>
        private string Remaining() => string.Join(" ", Files.Where(file => File.Exists(Full(file))));

        private string Full(string path) => Path.Combine(_folder, path);
    }
}
