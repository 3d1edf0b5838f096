// Stand-in for the maker's platform (Enterprise.Common.ActiveDirectory): directory entries over the LDIF file named by RENVILIA_DIRECTORY.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Enterprise.Common.Logging;

namespace Enterprise.Common.ActiveDirectory
{
    public sealed class DirectoryEntryFactory : IDirectoryEntryFactory
    {
        public DirectoryEntryFactory(IComponentLogger logger, bool flag1, bool flag2)
        { }

        public IDirectoryEntry CreateDirectoryEntry(string ldapPath)
            => new LdifDirectoryEntry(LdifDirectory.Load(), ldapPath.Substring("LDAP://".Length));

        public bool DoesDirectoryEntryExist(string ldapPath) => LdifDirectory.Load()?.Get(ldapPath.Substring("LDAP://".Length)) != null;

        public IEnumerable<ActiveDirectoryObjectInfo> GetGroupsFromAd(string groupName) => Search("(&(objectClass=group)(cn=" + groupName + "))");

        public string[] GetGroupDistinguishedNameByCommonName(string commonName)
            => GetGroupsFromAd(commonName).Select(group => group.DistinguishedName).ToArray();

        public ActiveDirectoryObjectInfo GetCurrentComputerFromAd()
            => Search("(&(objectClass=computer)(cn=" + Environment.MachineName + "))").Single();

        public string GetServicesPartition() => "CN=Services," + GetConfigurationPartition();

        public string GetConfigurationPartition() => "CN=Configuration," + (LdifDirectory.Load() ?? throw new COMException("The specified domain either does not exist or could not be contacted.", unchecked((int)0x8007054B))).Domain;

        private static IEnumerable<ActiveDirectoryObjectInfo> Search(string filter)
        {
            var directory = LdifDirectory.Load();
            return directory == null
                ? new ActiveDirectoryObjectInfo[0]
                : directory.Search(directory.Domain, filter).Select(e => new ActiveDirectoryObjectInfo(
                    e.Values("objectSid").Select(sid => new SecurityIdentifier(sid)).FirstOrDefault(), e.Dn)).ToArray();
        }
    }

    internal sealed class LdifDirectoryEntry : IDirectoryEntry
    {
        private readonly LdifDirectory _directory;

        public LdifDirectoryEntry(LdifDirectory directory, string distinguishedName)
        {
            _directory = directory;
            DistinguishedName = distinguishedName;
        }

        public string DistinguishedName { get; }

        public AdPropertyCollection Properties => new AdPropertyCollection(Entry.Values);

        private LdifEntry Entry => _directory?.Get(DistinguishedName)
            ?? throw new COMException("There is no such object on the server: " + DistinguishedName, unchecked((int)0x80072030));

        /// <summary>
        /// Saves every entry of the file, not just this one. SetValues and CreateChild have already
        /// changed the shared in-memory directory before this call, whereas Active Directory stores
        /// changes only when they are committed.
        /// </summary>
        public void CommitChanges() => _directory.Save();

        /// <summary>
        /// Rights come from renviliaAccess values shaped "sid:FullControl" or "sid:guid" on this
        /// entry and its ancestors. This replaces the security descriptor that Active Directory
        /// evaluates, and it has no deny entries.
        /// </summary>
        public bool HasExtendedRight(IdentityReference identity, Guid extendedRightGuid)
        {
            var dn = Entry.Dn;
            var sids = _directory.SidWithGroupSids(identity.Value).ToArray();
            return _directory.Entries
                .Where(e => LdifDirectory.IsUnder(dn, e.Dn))
                .SelectMany(e => e.Values("renviliaAccess"))
                .Select(access => access.Split(':'))
                .Any(access => sids.Contains(access[0], StringComparer.OrdinalIgnoreCase)
                    && (access[1] == "FullControl" || Guid.TryParse(access[1], out var guid) && guid == extendedRightGuid));
        }

        public AdSearchResult Find(string ldapFilter, string[] propertiesToLoad)
            => new AdSearchResult(_directory.Search(DistinguishedName, ldapFilter)
                .Select(e => propertiesToLoad.Where(name => e.Values(name).Any()).ToDictionary(
                    name => name, name => e.Values(name).Select(value => new AdPropertyValue(value)).ToArray(), StringComparer.OrdinalIgnoreCase))
                .ToArray());

        public IDirectoryEntry CreateChild(string relativeName, string objectClass)
        {
            var child = new LdifEntry { Dn = relativeName + "," + Entry.Dn };
            child.Add("objectClass", objectClass);
            child.Add("cn", relativeName.Substring(relativeName.IndexOf('=') + 1));
            if (objectClass == "group")
            {
                child.Add("objectSid", "S-1-5-21-1-1-1-" + (10000 + _directory.Entries.Count));
            }
            // An existing entry with the same DN is kept and returned, whereas Active Directory
            // refuses to create an object whose name already exists.
            if (_directory.Get(child.Dn) == null)
            {
                _directory.Entries.Add(child);
            }
            return new LdifDirectoryEntry(_directory, child.Dn);
        }

        public void SetValues(string attribute, params string[] values) => Entry.Attributes[attribute] = values.ToList();

        public void DeleteTree()
        {
            var dn = Entry.Dn;
            _directory.Entries.RemoveAll(e => LdifDirectory.IsUnder(e.Dn, dn));
            _directory.Save();
        }

        public void Dispose()
        { }
    }
}
