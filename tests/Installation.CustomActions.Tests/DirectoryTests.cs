/*
 * Checks the directory helpers against an LDIF file: LDAP filter matching, role membership through
 * nested groups, and extended rights read from renviliaAccess values. The constructor writes a
 * tree with DOMAIN replaced by DC=renvilia,DC=test and points RENVILIA_DIRECTORY at it. Alice sits
 * in Mail Admins, which is itself a member of Renvilia Administrators; Bob belongs to no group.
 * The Services container grants StoreAdminRight to the Mail Admins SID. Permission changes are
 * written back into the same file, as the last test reads. Dispose restores the variable and
 * deletes the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using Common.ActiveDirectory;
using Common.ActiveDirectoryConfigurationStorage;
using Enterprise.Common.ActiveDirectory;
using Xunit;

namespace Installation.CustomActions.Tests
{
    public class DirectoryTests : IDisposable
    {
        private const string Domain = "DC=renvilia,DC=test";
        /// <summary>
        /// Extended-right GUID that the tree grants on the Services container, as a renviliaAccess
        /// value in the form SID:GUID.
        /// </summary>
        private const string StoreAdminRight = "d74a8769-22b9-11d3-aa62-00c04f8eedd8";
        /// <summary>
        /// This SID matches the objectSid of the alice entry, and Bob's SID below matches the bob
        /// entry.
        /// </summary>
        private static readonly SecurityIdentifier Alice = new SecurityIdentifier("S-1-5-21-1-2-3-1001");
        private static readonly SecurityIdentifier Bob = new SecurityIdentifier("S-1-5-21-1-2-3-1002");

        private readonly string _path = Path.GetTempFileName();
        private readonly string _previous = Environment.GetEnvironmentVariable("RENVILIA_DIRECTORY");
        private readonly DirectoryEntryFactory _factory = new DirectoryEntryFactory(null, false, true);

        public DirectoryTests()
        {
            File.WriteAllText(_path, (@"dn: DOMAIN
objectClass: domainDNS

dn: CN=Services,CN=Configuration,DOMAIN
renviliaAccess: S-1-5-21-1-2-3-501:" + StoreAdminRight + @"

dn: CN=Microsoft Exchange,CN=Services,CN=Configuration,DOMAIN

dn: CN=Renvilia Administrators,CN=Users,DOMAIN
objectClass: group
cn: Renvilia Administrators
objectSid: S-1-5-21-1-2-3-500
member: CN=Mail Admins,CN=Users,DOMAIN

dn: CN=Mail Admins,CN=Users,DOMAIN
objectClass: group
cn: Mail Admins
objectSid: S-1-5-21-1-2-3-501
member: CN=alice,CN=Users,DOMAIN

dn: CN=alice,CN=Users,DOMAIN
objectClass: user
cn: alice
sAMAccountName: alice
objectSid: S-1-5-21-1-2-3-1001

dn: CN=bob,CN=Users,DOMAIN
objectClass: user
cn: bob
objectSid: S-1-5-21-1-2-3-1002
").Replace("DOMAIN", Domain));
            Environment.SetEnvironmentVariable("RENVILIA_DIRECTORY", _path);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("RENVILIA_DIRECTORY", _previous);
            File.Delete(_path);
        }

        /// <summary>
        /// Row one mixes case ("GROUP", "renvilia administrators"). Row two negates a cn. Row three
        /// matches presence, and only alice has sAMAccountName. Row four is an OR with wildcards:
        /// "*Admin*" hits both groups, "b*" hits bob, and results come back in file order.
        /// </summary>
        [Theory]
        [InlineData("(&(objectClass=GROUP)(cn=renvilia administrators))", "Renvilia Administrators")]
        [InlineData("(&(objectClass=user)(!(cn=alice)))", "bob")]
        [InlineData("(sAMAccountName=*)", "alice")]
        [InlineData("(|(cn=*Admin*)(cn=b*))", "Renvilia Administrators,Mail Admins,bob")]
        public void FindMatchesLdapFiltersCaseInsensitively(string filter, string expected)
        {
            // Searches from the domain root and requests only the "name" attribute, which the
            // assert reads.
            var found = ActiveDirectoryHelper.FindByPath(_factory, Domain.ToLdapPath(), filter, new[] { "name" });

            Assert.Equal(expected, string.Join(",", found.Items.Select(item => item["name"].Single().GetString())));
        }

        [Fact]
        public void RoleMembershipFollowsNestedGroups()
        {
            var checker = new DomainUserMemberOfUserRoleChecker(
                _factory,
                null,
                null,
                new ActiveDirectoryGroupMembersProvider(new ActiveDirectoryGroupMembersDataProvider(null, _factory)),
                new GlobalRoleSidProvider(_factory, null, null));

            // Alice reaches ProductAdministrator only through Mail Admins nested in Renvilia
            // Administrators. Bob is in no group. Alice does not hold Operator.
            Assert.True(checker.IsUserMemberOfRole(Alice, UserRole.ProductAdministrator));
            Assert.False(checker.IsUserMemberOfRole(Bob, UserRole.ProductAdministrator));
            Assert.False(checker.IsUserMemberOfRole(Alice, UserRole.Operator));
            // Groups come nearest first: Mail Admins (…501), which holds Alice directly, then
            // Renvilia Administrators (…500).
            Assert.Equal(
                new[] { "S-1-5-21-1-2-3-501", "S-1-5-21-1-2-3-500" },
                new ActiveDirectoryUserGroupsProvider(_factory).GetGroupSecurityIdentifiersForUser(Alice).Select(sid => sid.Value));
        }

        [Fact]
        public void ExtendedRightsAreInheritedHeldThroughGroupsAndGrantedByFullControl()
        {
            var right = new Guid(StoreAdminRight);
            // The entry sits below CN=Services, so Alice's right must come by inheritance from
            // that container through her Mail Admins membership.
            using (var entry = _factory.CreateDirectoryEntry(("CN=Microsoft Exchange,CN=Services," + _factory.GetConfigurationPartition()).ToLdapPath()))
            {
                Assert.True(entry.HasExtendedRight(Alice, right));
                Assert.False(entry.HasExtendedRight(Bob, right));

                // Granting Bob FullControl must imply the extended right. CommitChanges writes the
                // change before the next check.
                new DirectoryEntryUserAccessSetter().SetDirectoryEntryPermissions(entry, new[] { new SubsetPermission(Bob, ActiveDirectoryAccess.FullControl) });
                entry.CommitChanges();
                Assert.True(entry.HasExtendedRight(Bob, right));
            }

            // The committed grant is stored in the file as a renviliaAccess line of the form
            // SID:FullControl.
            Assert.Contains("renviliaAccess: " + Bob + ":FullControl", File.ReadAllText(_path));
        }
    }
}
