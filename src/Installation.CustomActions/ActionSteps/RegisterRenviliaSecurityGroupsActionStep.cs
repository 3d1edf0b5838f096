/*
 * Installer step that creates the product's four security groups under CN=Users of the domain and
 * fills the watchdog group. It runs on install, upgrade or repair, and only when Active Directory
 * is reachable and no forced server install was requested. Groups already found by name are
 * skipped. A newly created first group, Renvilia Administrators, gets the installing user as its
 * member. On a fresh install that also installs the service, the service account is added to the
 * watchdog group; for a non-custom account type, the current computer's object is added instead.
 */
using System;
using System.Linq;
using Common.ActiveDirectory;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Installation.CustomActions;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class RegisterRenviliaSecurityGroupsActionStep : RenviliaActionStepBase
    {
        private static readonly string[] GroupNames = { "Renvilia Administrators", "Renvilia AV Operators", "Renvilia AV Security Officers", "Renvilia Watchdog Service" };

        public override bool ShouldExecute
            => IsInstallOrUpgradeOrRepair && InstallerEnvironment.ActiveDirectoryPartitionResolver.IsActiveDirectoryAvailable && !Properties.DoForceInstallServer;

        public override ActionResult ExecuteAction()
        {
            var factory = InstallerEnvironment.DirectoryEntryFactory;
            // The configuration partition has the form CN=Configuration,<domain>, so splitting at
            // the first comma only keeps the domain: "CN=Configuration,DC=example,DC=com" gives
            // "DC=example,DC=com".
            var domain = factory.GetConfigurationPartition().Split(new[] { ',' }, 2)[1];
            using (var users = factory.CreateDirectoryEntry(("CN=Users," + domain).ToLdapPath()))
            {
                // A group already found under that name is left as it is, so rerunning the step on
                // upgrade or repair neither duplicates nor alters it.
                foreach (var name in GroupNames.Where(name => !factory.GetGroupsFromAd(name).Any()))
                {
                    using (var group = users.CreateChild("CN=" + name, "group"))
                    {
                        // Only the first listed group gets members: the distinguished names of
                        // every object whose objectSid equals the installing user's SID. No match
                        // sets an empty member list.
                        if (name == GroupNames[0])
                        {
                            group.SetValues("member", ActiveDirectoryHelper.FindByPath(factory, domain.ToLdapPath(), "(objectSid=" + Properties.InstallingUserSid + ")", new[] { "distinguishedName" })
                                .Items.Select(user => user["distinguishedName"].Single().GetString()).ToArray());
                        }
                        group.CommitChanges();
                    }
                }
            }
            if (IsInstall && IsServiceInstalling)
            {
                // For a Custom account the user is looked up by sAMAccountName, and Single fails
                // unless exactly one entry matches. Other account types add the current computer's
                // own directory object.
                var account = Properties.ServiceAccount.AccountType == ServiceAccountType.Custom
                    ? ActiveDirectoryHelper.FindByPath(factory, domain.ToLdapPath(), "(sAMAccountName=" + Properties.ServiceAccount.UserName + ")", new[] { "distinguishedName" })
                        .Items.Single()["distinguishedName"].Single().GetString()
                    : factory.GetCurrentComputerFromAd().DistinguishedName;
                using (var group = factory.CreateDirectoryEntry(factory.GetWatchdogGroupDistinguishedName().ToLdapPath()))
                {
                    // Existing members are kept, and the account is added unless an existing value
                    // already equals it ignoring case, so repeated runs do not list it twice.
                    group.SetValues("member", group.Properties["member"].Values.Select(value => value.GetString()).Union(new[] { account }, StringComparer.OrdinalIgnoreCase).ToArray());
                    group.CommitChanges();
                }
            }
            return ActionResult.Success;
        }
    }
}
