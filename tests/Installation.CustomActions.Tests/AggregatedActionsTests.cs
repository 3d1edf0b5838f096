/*
 * Runs the aggregated deferred actions against a faked machine and checks their effects and their
 * rollbacks. The constructor marks four services as Running in the registry, sets the KSC key's
 * ConnInstalled to 1, creates the four base folders and an old file under Install/bin, and puts
 * StubsBin ahead of PATH. Dispose undoes all of that and kills the token holder process started by
 * the save action. Package runs the save before any deferred run, and State folds the services,
 * the watchdog start type, the KSC flag and the base folders into one string that each test
 * compares after a run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Enterprise.Installation.CustomActions;
using Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using Xunit;
using static Installation.CustomActions.Tests.TestEnvironment;

namespace Installation.CustomActions.Tests
{
    public class AggregatedActionsTests : IDisposable
    {
        /// <summary>
        /// The upgrade tests pass this line. With it the scheduled run deletes all four base
        /// folders, and without it, as on a fresh install, they stay.
        /// </summary>
        private const string Upgrade = "WIX_UPGRADE_DETECTED={A1B2C3D4-E5F6-4A7B-8C9D-0E1F2A3B4C5D}";
        /// <summary>
        /// This is the KSC component key whose ConnInstalled value State reports; the constructor
        /// sets that value to 1.
        /// </summary>
        private const string Ksc = @"SOFTWARE\NorveVia\Components\34\1103\1.0.0.0";
        /// <summary>
        /// This is the MMC snap-in registration that the x64 uninstall must remove; only that test
        /// creates it.
        /// </summary>
        private const string SnapIn = @"SOFTWARE\Microsoft\MMC\SnapIns\FX:{ccf061c4-b4b1-405f-9af6-e04741f5e7e3}";
        /// <summary>
        /// This order is the order of the four statuses at the start of State's string.
        /// </summary>
        private static readonly string[] Services = { "MSExchangeIS", "MSExchangeTransport", "MSExchangeFrontEndTransport", "RenviliaWatchdog" };
        /// <summary>
        /// State reports how many of these folders still exist, from bases:0 to bases:4. All four
        /// lie under DATADIR, which Package sets to _folder/Data.
        /// </summary>
        private static readonly string[] Bases = { "Data/bases/av/bases", "Data/bases/as/bases", "Data/bases/ap/bases", "Data/dlp/bootstrap" };
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        /// <summary>
        /// Field initializers run before the constructor body, so this holds PATH before StubsBin
        /// is prepended, and Dispose can restore it.
        /// </summary>
        private readonly string _path = Environment.GetEnvironmentVariable("PATH");
        /// <summary>
        /// Package sets this from the saved properties. Each test calls Package once, and Dispose
        /// kills that process.
        /// </summary>
        private int _holderPid;

        public AggregatedActionsTests()
        {
            Environment.SetEnvironmentVariable("PATH", StubsBin + Path.PathSeparator + _path);
            // The agent test writes its TransportAgents files into this same folder.
            Environment.SetEnvironmentVariable("RENVILIA_EXCHANGE_ROOT", _folder);
            // Every service starts as Running with Start 2, and State reads both values back.
            Array.ForEach(Services, service => SetService(service, "Running"));
            Registry.LocalMachine.CreateSubKey(Ksc).SetValue("ConnInstalled", 1);
            Array.ForEach(Bases.Concat(new[] { "Install/bin" }).ToArray(), folder => Directory.CreateDirectory(Path.Combine(_folder, folder)));
            // The install steps are meant to remove this old file; the failing test locks it so
            // that this step fails.
            File.WriteAllText(Path.Combine(_folder, "Install/bin/old.dll"), "");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PATH", _path);
            Environment.SetEnvironmentVariable("RENVILIA_EXCHANGE_ROOT", null);
            // Passing false keeps DeleteSubKeyTree from throwing on keys a test never created,
            // such as SnapIn or SECURITY\Policy.
            foreach (var key in Services.Select(Service).Concat(new[] { Ksc, SnapIn, @"SECURITY\Policy" }))
            {
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }
            Process.GetProcessById(_holderPid).Kill();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void InstallInitializeActionsStopsExchangeUntilCommitAndDeletesOldBasesOnAnUpgrade()
        {
            using (var package = Package(Upgrade))
            {
                // On an upgrade the scheduled run stops all four services and changes the
                // watchdog's Start from 2 to 4. It also removes ConnInstalled, which then reads as
                // empty after ksc:, and deletes every base folder.
                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallInitializeActions, InstallRunMode.Scheduled));
                Assert.Equal("Stopped Stopped Stopped Stopped 4 ksc: bases:0", State());

                // Commit brings the three Exchange services back to Running but leaves the
                // watchdog stopped with Start 4.
                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallInitializeActions, InstallRunMode.Commit));
                Assert.Equal("Running Running Running Stopped 4 ksc: bases:0", State());
            }
        }

        [Fact]
        public void InstallInitializeActionsOnAFreshInstallRunsOnlyItsSteps()
        {
            // Without the upgrade line, only the two transport services stop, while MSExchangeIS,
            // the watchdog, the KSC flag and the bases stay as they were. The Install folder is
            // emptied, and the custom account gets a SeServiceLogonRight value of 1.
            using (var package = Package("SERVICE_ACCOUNT_TYPE=Custom", @"SERVICE_ACCOUNT_NAME=TEST\svc"))
            {
                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallInitializeActions, InstallRunMode.Scheduled));
                Assert.Equal("Running Stopped Stopped Running 2 ksc:1 bases:4", State());
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(_folder, "Install")));
                Assert.Equal(1, Registry.LocalMachine.OpenSubKey(@"SECURITY\Policy\SeServiceLogonRight").GetValue(@"TEST\svc"));
            }
        }

        [Fact]
        public void AFailingStepFailsTheActionAndRollbackReachesOnlyTheStepsThatRan()
        {
            // MSExchangeIS starts out Stopped here, so rollback has to leave it stopped rather
            // than start it.
            SetService("MSExchangeIS", "Stopped");
            using (var package = Package(Upgrade))
            using (File.Open(Path.Combine(_folder, "Install/bin/old.dll"), FileMode.Open, FileAccess.Read, FileShare.None))
            {
                Assert.Equal(ActionResult.Failure, RunDeferred(package, CustomActions.InstallInitializeActions, InstallRunMode.Scheduled));
                Assert.Contains("old.dll", package.Messages.Single());
                // bases:4 shows that the base deletion never ran, while the service, watchdog and
                // KSC steps did.
                Assert.Equal("Stopped Stopped Stopped Stopped 4 ksc: bases:4", State());

                // Rollback sets Transport, FrontEndTransport and the watchdog back to Running,
                // Start back to 2 and ConnInstalled back to 1, and it leaves MSExchangeIS at its
                // earlier Stopped.
                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallInitializeActions, InstallRunMode.Rollback));
                Assert.Equal("Stopped Running Running Running 2 ksc:1 bases:4", State());
            }
        }

        [Fact]
        public void InstallInitializeActionsX64UninstallsAgentsAndSnapInAndRollbackPutsSmtpAntispamFirst()
        {
            // The Hub list holds three Renvilia agents and one other agent, and the uninstall must
            // remove only the Renvilia ones.
            File.WriteAllText(Path.Combine(_folder, "TransportAgents-Hub.txt"), "Renvilia Antispam Filter Agent\nRenvilia Routing Antispam Filter Agent\nRenvilia Antivirus Filter Agent\nOther\n");
            File.WriteAllText(Path.Combine(_folder, "TransportAgents-Frontend.txt"), "Renvilia Frontend Agent\n");
            Registry.LocalMachine.CreateSubKey(SnapIn).SetValue("NameString", "Renvilia");
            // With Installed=1 and REMOVE=ALL, Package gives every feature the states Local then
            // Absent, which makes this an uninstall.
            using (var package = Package("Installed=1", "REMOVE=ALL"))
            {
                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallInitializeActionsX64, InstallRunMode.Scheduled));
                Assert.Null(Registry.LocalMachine.OpenSubKey(SnapIn));
                Assert.Equal("Other", Agents("Hub") + Agents("Frontend"));

                Assert.Equal(ActionResult.Success, RunDeferred(package, CustomActions.InstallInitializeActionsX64, InstallRunMode.Rollback));
                // After rollback the antispam agent comes first, ahead of Other, and the other two
                // Renvilia agents follow Other.
                Assert.Equal("Renvilia Antispam Filter Agent,Other,Renvilia Routing Antispam Filter Agent,Renvilia Antivirus Filter Agent", Agents("Hub"));
                Assert.Equal("Renvilia Frontend Agent", Agents("Frontend"));
            }
        }

        private TestPackage Package(params string[] lines)
        {
            // All five features get the same two states: Local then Absent when REMOVE=ALL is
            // among the lines, and Absent then Local otherwise.
            var states = lines.Contains("REMOVE=ALL") ? " Local Absent" : " Absent Local";
            var package = new TestPackage(lines.Concat(new[] { "AvVsapi", "Antivirus", "Antispam", "CasFrontend", "AdminConsole" }.Select(feature => "feature " + feature + states)).Concat(new[]
            {
                "ProductVersion=9.0.0.0", "PREVIOUS_VERSION=8.1.0.0", "INSTALLDIR=" + _folder + "/Install", "DATADIR=" + _folder + "/Data", "TempFolder=" + _folder,
                "MSEXCHANGE_VERSION=Exchange2016", "MSEXCHANGE_INSTALLEDROLES=HubTransportRole, MailboxRole"
            }).ToArray());
            // Saving first starts the token holder process, and its pid is kept so that Dispose
            // can kill it.
            Assert.Equal(ActionResult.Success, CustomActions.RenviliaSaveAggregatedActionPropertiesAction(package.Session));
            _holderPid = ActionPropertiesSerializer.Deserialize<RenviliaActionProperties>(package["InstallInitializeActions"]).InstallingUserTokenHolderPid;
            return package;
        }

        private static string Service(string name) => @"SYSTEM\CurrentControlSet\Services\" + name;

        private static void SetService(string name, string status)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(Service(name)))
            {
                key.SetValue("Start", 2);
                key.SetValue("RenviliaStatus", status);
            }
        }

        /// <summary>
        /// For example, four Stopped services, watchdog Start 4, no ConnInstalled value and no base
        /// folders give "Stopped Stopped Stopped Stopped 4 ksc: bases:0", because a missing value
        /// concatenates as empty.
        /// </summary>
        private string State()
            => string.Join(" ", Services.Select(service => Registry.LocalMachine.OpenSubKey(Service(service)).GetValue("RenviliaStatus")))
            + " " + Registry.LocalMachine.OpenSubKey(Service("RenviliaWatchdog")).GetValue("Start") + " ksc:" + Registry.LocalMachine.OpenSubKey(Ksc).GetValue("ConnInstalled")
            + " bases:" + Bases.Count(folder => Directory.Exists(Path.Combine(_folder, folder)));

        private string Agents(string service)
            => string.Join(",", File.ReadAllLines(Path.Combine(_folder, "TransportAgents-" + service + ".txt")).Select(line => line.Split('\t')[0]));
    }
}
