using System;
using System.IO;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using Xunit;

namespace Installation.CustomActions.Tests
{
    public class DetectFeaturesInstallabilityTests : IDisposable
    {
        /// <summary>
        /// Ends in a backslash so role names can be appended directly, and Dispose deletes the
        /// whole tree.
        /// </summary>
        private const string RolesKey = @"SOFTWARE\Microsoft\ExchangeServer\v15\";
        /// <summary>
        /// The domain root entry ends with a blank line, so further entries such as Group output
        /// can be concatenated after it.
        /// </summary>
        private const string Domain = "dn: DC=test\nobjectClass: domainDNS\n\n";
        private readonly string _ldif = Path.GetTempFileName();
        private readonly string _previous = Environment.GetEnvironmentVariable("RENVILIA_DIRECTORY");
        private readonly TestPackage _package = new TestPackage("ProductVersion=4.2.0.0");

        public void Dispose()
        {
            _package.Dispose();
            Environment.SetEnvironmentVariable("RENVILIA_DIRECTORY", _previous);
            File.Delete(_ldif);
            Registry.LocalMachine.DeleteSubKeyTree(RolesKey, false);
        }

        [Fact]
        public void DetectSetsTheExchangeRolesAndTheFeaturesTheyAndSilentFeaturesAllow()
        {
            UseDirectory(Domain);
            // Both roles are registered with ConfiguredVersion 15.1.2507.6. The version name and
            // role list expected below follow from these two keys.
            Registry.LocalMachine.CreateSubKey(RolesKey + "HubTransportRole").SetValue("ConfiguredVersion", "15.1.2507.6");
            Registry.LocalMachine.CreateSubKey(RolesKey + "MailboxRole").SetValue("ConfiguredVersion", "15.1.2507.6");

            // The flags follow the order in Detect: antispam, transport antivirus, mailbox
            // antivirus, DLP, CAS front end. With hub transport and mailbox roles, all but the CAS
            // flag are 1.
            Assert.Equal("Exchange2016 HubTransportRole, MailboxRole 1 1 1 1 0", Detect());
            _package.Session["SILENT_FEATURES"] = "Antispam, Dlp";
            // Listing "Antispam, Dlp" as silent features keeps those two at 1 and drops both
            // antivirus flags to 0.
            Assert.Equal("Exchange2016 HubTransportRole, MailboxRole 1 0 0 1 0", Detect());
        }

        [Fact]
        public void DetectFailsOnDuplicateProductGroupsAndForAUserOutsideRenviliaAdministrators()
        {
            // Two groups share the name "Renvilia AV Operators" in different containers. The
            // action must fail, and its message must list both DNs separated by a newline.
            UseDirectory(Domain + Group("CN=Users", "AV Operators") + Group("OU=Old", "AV Operators"));
            Assert.Equal(ActionResult.Failure, CustomActions.DetectExchangeServerVersionAndFeaturesInstallabilityAction(_package.Session));
            Assert.Contains("CN=Renvilia AV Operators,CN=Users,DC=test" + Environment.NewLine + "CN=Renvilia AV Operators,OU=Old,DC=test", _package.Messages.Single());

            // The Administrators group has no member yet. The user entry carries the current
            // account name, so the action finds the user but not as a member.
            var administrators = Domain + Group("CN=Users", "Administrators")
                + "dn: CN=me,DC=test\nobjectClass: user\nobjectSid: S-1-5-21-7-1001\nsAMAccountName: " + Environment.UserName + "\n";
            UseDirectory(administrators);
            Assert.Equal(ActionResult.Failure, CustomActions.DetectExchangeServerVersionAndFeaturesInstallabilityAction(_package.Session));
            Assert.Contains("member of the Renvilia Administrators", _package.Messages.Last());

            // Only the group entry contains "cn:", so this inserts a single member line pointing
            // at the user, and the action then succeeds.
            UseDirectory(administrators.Replace("cn:", "member: CN=me,DC=test\ncn:"));
            Assert.Equal(ActionResult.Success, CustomActions.DetectExchangeServerVersionAndFeaturesInstallabilityAction(_package.Session));
        }

        [Fact]
        public void DetectWithoutExchangeSaysSoAndAllowsNoServerFeature()
        {
            Environment.SetEnvironmentVariable("RENVILIA_DIRECTORY", null);
            // With no directory and no role keys, the version is NotExist, the roles are
            // NoRelevantRoles, and every feature flag is 0.
            Assert.Equal("NotExist NoRelevantRoles 0 0 0 0 0", Detect());
        }

        /// <summary>
        /// For example, Group("CN=Users", "AV Operators") gives an entry "CN=Renvilia AV
        /// Operators,CN=Users,DC=test" with a matching cn, ended by a blank line.
        /// </summary>
        private static string Group(string container, string name)
            => "dn: CN=Renvilia " + name + "," + container + ",DC=test\nobjectClass: group\ncn: Renvilia " + name + "\n\n";

        private string Detect()
        {
            Assert.Equal(ActionResult.Success, CustomActions.DetectExchangeServerVersionAndFeaturesInstallabilityAction(_package.Session));
            return string.Join(" ", "MSEXCHANGE_VERSION MSEXCHANGE_INSTALLEDROLES ANTISPAM_INSTALLABLE TRANSPORT_ANTIVIRUS_INSTALLABLE MAILBOX_ANTIVIRUS_INSTALLABLE DLP_INSTALLABLE CASFRONTEND_INSTALLABLE"
                .Split(' ').Select(property => _package[property]));
        }

        private void UseDirectory(string ldif)
        {
            // Overwrites the whole file on each call, so a later UseDirectory replaces the earlier
            // tree instead of adding to it.
            File.WriteAllText(_ldif, ldif);
            Environment.SetEnvironmentVariable("RENVILIA_DIRECTORY", _ldif);
        }
    }
}
