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
        private readonly IComponentLogger _logger;
        private readonly bool _flag1;
        private readonly bool _flag2;

        public DirectoryEntryFactory(IComponentLogger logger, bool flag1, bool flag2)
        {
            _logger = logger;
            _flag1 = flag1;
            _flag2 = flag2;
        }

        public IDirectoryEntry CreateDirectoryEntry(string ldapPath)
        {
            return new LdifDirectoryEntry(LdifDirectory.Load(), ldapPath.Substring("LDAP://".Length));
        }

        public bool DoesDirectoryEntryExist(string ldapPath)
        {
            return LdifDirectory.Load()?.Get(ldapPath.Substring("LDAP://".Length)) != null;
        }

        public IEnumerable<ActiveDirectoryObjectInfo> GetGroupsFromAd(string groupName)
        {
            return Search("(&(objectClass=group)(cn=" + groupName + "))");
        }

        public string[] GetGroupDistinguishedNameByCommonName(string commonName)
        {
            return GetGroupsFromAd(commonName).Select(group => group.DistinguishedName).ToArray();
        }

        public ActiveDirectoryObjectInfo GetCurrentComputerFromAd()
        {
            return Search("(&(objectClass=computer)(cn=" + Environment.MachineName + "))").Single();
        }

        public string GetServicesPartition()
        {
            return "CN=Services," + GetConfigurationPartition();
        }

        public string GetConfigurationPartition()
        {
            return "CN=Configuration," + LdifDirectory.Load().Domain;
        }

        private static IEnumerable<ActiveDirectoryObjectInfo> Search(string filter)
        {
            var directory = LdifDirectory.Load();
            return directory == null
                ? new ActiveDirectoryObjectInfo[0]
                : directory.Search(directory.Domain, filter).Select(e => new ActiveDirectoryObjectInfo(
                    LdifDirectory.Values(e, "objectSid").Select(sid => new SecurityIdentifier(sid)).FirstOrDefault(), e.Dn)).ToArray();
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

        public AdPropertyCollection Properties
        {
            get
            {
                var entry = Entry;
                return new AdPropertyCollection(name => LdifDirectory.Values(entry, name));
            }
        }

        private LdifEntry Entry
        {
            get
            {
                return _directory?.Get(DistinguishedName)
                    ?? throw new COMException("There is no such object on the server: " + DistinguishedName, unchecked((int)0x80072030));
            }
        }

        public void CommitChanges()
        {
            _directory.Save();
        }

        public bool HasExtendedRight(IdentityReference identity, Guid extendedRightGuid)
        {
            var dn = Entry.Dn;
            var sids = _directory.SidWithGroupSids(identity.Value).ToArray();
            return _directory.Entries
                .Where(e => LdifDirectory.IsUnder(dn, e.Dn))
                .SelectMany(e => LdifDirectory.Values(e, "renviliaAccess"))
                .Select(access => access.Split(':'))
                .Any(access => sids.Contains(access[0], StringComparer.OrdinalIgnoreCase)
                    && (access[1] == "FullControl" || Guid.TryParse(access[1], out var guid) && guid == extendedRightGuid));
        }

        public AdSearchResult Find(string ldapFilter, string[] propertiesToLoad)
        {
            return new AdSearchResult(_directory.Search(DistinguishedName, ldapFilter)
                .Select(e => propertiesToLoad.Where(name => LdifDirectory.Values(e, name).Any()).ToDictionary(
                    name => name, name => LdifDirectory.Values(e, name).Select(value => new AdPropertyValue(value)).ToArray(), StringComparer.OrdinalIgnoreCase))
                .ToArray());
        }

        public IDirectoryEntry CreateChild(string relativeName, string objectClass)
        {
            var child = new LdifEntry { Dn = relativeName + "," + Entry.Dn };
            child.Add("objectClass", objectClass);
            child.Add("cn", relativeName.Substring(relativeName.IndexOf('=') + 1));
            if (_directory.Get(child.Dn) == null)
            {
                _directory.Entries.Add(child);
            }
            return new LdifDirectoryEntry(_directory, child.Dn);
        }

        public void SetValues(string attribute, params string[] values)
        {
            Entry.Attributes[attribute] = values.ToList();
        }

        public void DeleteTree()
        {
            var dn = Entry.Dn;
            _directory.Entries.RemoveAll(e => LdifDirectory.IsUnder(e.Dn, dn));
            _directory.Save();
        }

        public void Dispose()
        {
        }
    }
}
