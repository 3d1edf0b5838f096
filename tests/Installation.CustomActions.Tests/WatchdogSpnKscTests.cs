/*
 * Tests three immediate custom actions by calling them directly with sessions built from property
 * lines. Each instance writes a small LDIF directory to a temp file, points RENVILIA_DIRECTORY at
 * it and puts StubsBin first on PATH. Dispose restores both variables and deletes the file. The
 * actions read and change that file, and the tests check its text, the messages TestPackage
 * collects and registry keys that they then delete.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Enterprise.Common.Helpers;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using Xunit;
using static Installation.CustomActions.Tests.TestEnvironment;

namespace Installation.CustomActions.Tests
{
    public class WatchdogSpnKscTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates an empty file, which the constructor overwrites with the
        /// directory text.
        /// </summary>
        private readonly string _directory = Path.GetTempFileName();
        private readonly string _previousDirectory = Environment.GetEnvironmentVariable("RENVILIA_DIRECTORY");
        private readonly string _previousPath = Environment.GetEnvironmentVariable("PATH");

        public WatchdogSpnKscTests()
        {
            // Two accounts under a domain root, svc with a password line and other without; no
            // entry for the web services directory exists yet.
            File.WriteAllText(_directory, "dn: DC=test\nobjectClass: domainDNS\n\ndn: CN=svc,DC=test\nsAMAccountName: svc\nuserPassword: secret\n\ndn: CN=other,DC=test\nsAMAccountName: other\n");
            Environment.SetEnvironmentVariable("RENVILIA_DIRECTORY", _directory);
            Environment.SetEnvironmentVariable("PATH", StubsBin + Path.PathSeparator + _previousPath);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("RENVILIA_DIRECTORY", _previousDirectory);
            Environment.SetEnvironmentVariable("PATH", _previousPath);
            File.Delete(_directory);
        }

        [Fact]
        public void CheckWatchdogEwsReadAccessRightsActionNeedsAKnownAccountThatSeesAnEwsServiceInASilentRun()
        {
            // UILevel 2 is the Windows Installer level with no UI, so an error reaches the handler
            // as a message.
            using (var package = new TestPackage("Installed=1", "UILevel=2", "SERVICE_ACCOUNT_TYPE=Custom", @"SERVICE_ACCOUNT_NAME=TEST\svc", "SERVICE_ACCOUNT_PASSWORD=secret"))
            {
                // Fails while the directory has no web services virtual directory, leaving exactly
                // one error message.
                Assert.Equal(ActionResult.Failure, CustomActions.CheckWatchdogEwsReadAccessRightsAction(package.Session));
                Assert.StartsWith("Error: The account of the Renvilia Watchdog service does not have enough permissions", package.Messages.Single());

                // Adding an entry of that class under the services container makes the same
                // account pass.
                File.AppendAllText(_directory, "\ndn: CN=EWS,CN=Microsoft Exchange,CN=Services,CN=Configuration,DC=test\nobjectClass: msExchWebServicesVirtualDirectory\n");
                Assert.Equal(ActionResult.Success, CustomActions.CheckWatchdogEwsReadAccessRightsAction(package.Session));

                package.Session["SERVICE_ACCOUNT_NAME"] = @"TEST\nobody";
                // An account missing from the directory fails again, which adds a second message.
                Assert.Equal(ActionResult.Failure, CustomActions.CheckWatchdogEwsReadAccessRightsAction(package.Session));
                Assert.Equal(2, package.Messages.Count);
            }
        }

        [Fact]
        public void CreateServicePrincipalNameActionRegistersBothHostNamesOnceUnlessForcedOrOnAnEdgeOutsideADomain()
        {
            const string edgeRole = @"SOFTWARE\Microsoft\ExchangeServer\v15\EdgeTransportRole";
            // Distinct drops the host name when it equals the machine name, so one or two names
            // are expected.
            var names = new[] { Environment.MachineName, Dns.GetHostEntry(Dns.GetHostName()).HostName }.Distinct();
            using (var package = new TestPackage("SERVICE_ACCOUNT_TYPE=Custom", @"SERVICE_ACCOUNT_NAME=TEST\svc"))
            {
                Assert.Equal(ActionResult.Success, CustomActions.CreateServicePrincipalNameAction(package.Session));
                // Prefixing the last line of the svc entry ties the SPNs to that account and
                // checks that they are written in this order.
                var spns = "secret\n" + string.Concat(names.Select(name => "servicePrincipalName: RENVILIA/" + name + "\n"));
                Assert.Contains(spns, File.ReadAllText(_directory));

                package.Session["SERVICE_ACCOUNT_NAME"] = @"TEST\other";
                Assert.Equal(ActionResult.Success, CustomActions.CreateServicePrincipalNameAction(package.Session));
                // The count still equals the number of names, so the second call for another
                // account added none.
                Assert.Equal(names.Count(), Regex.Matches(File.ReadAllText(_directory), "servicePrincipalName").Count);
                Assert.Empty(package.Messages);

                // Without the directory variable and with the Edge role key present, the action
                // returns NotExecuted until FORCE_INSTALL_SERVER is set.
                Environment.SetEnvironmentVariable("RENVILIA_DIRECTORY", null);
                Registry.LocalMachine.CreateSubKey(edgeRole).SetValue("ConfiguredVersion", "15.1");
                try
                {
                    Assert.Equal(ActionResult.NotExecuted, CustomActions.CreateServicePrincipalNameAction(package.Session));
                    package.Session["FORCE_INSTALL_SERVER"] = "#1";
                    Assert.Equal(ActionResult.Success, CustomActions.CreateServicePrincipalNameAction(package.Session));
                }
                finally
                {
                    // The delete sits in finally so a failed assert does not leave the Edge role
                    // key behind for other tests.
                    Registry.LocalMachine.DeleteSubKeyTree(edgeRole);
                }
            }
        }

        [Fact]
        public void RegisterRenviliaKscPluginActionRegistersTheProblemsAndBothDashboards()
        {
            const string product = @"SOFTWARE\DaldarioLab\Components\34\Products\Renvilia";
            using (var package = new TestPackage())
            {
                try
                {
                    Assert.Equal(ActionResult.Success, CustomActions.RegisterRenviliaKscPluginAction(package.Session));
                    // Read through the 32-bit registry view, under the key of the product version.
                    var key = RegistryHelper.LocalMachine32.OpenSubKey(product + @"\9.0.0.0");
                    // The default value of each reason key holds its display text.
                    Assert.Equal("Anti-Virus databases are out of date", key.OpenSubKey(@"HostStatusReasons\3E6A0D5C418B274F9E152A7D3B6C1F08").GetValue(""));
                    // Exactly two host status reasons are registered.
                    Assert.Equal(2, key.OpenSubKey("HostStatusReasons").SubKeyCount);
                    Assert.Equal("Anti-Virus statistics", key.OpenSubKey(@"Dashboards\AvSummaryStatistics").GetValue(""));
                    Assert.Equal("Anti-Spam statistics", key.OpenSubKey(@"Dashboards\AsSummaryStatistics").GetValue(""));
                }
                finally
                {
                    // Deletes the whole product tree even when an assert above fails.
                    RegistryHelper.LocalMachine32.DeleteSubKeyTree(product);
                }
            }
        }
    }
}
