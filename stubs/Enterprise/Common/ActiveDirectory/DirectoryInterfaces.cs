// Stand-in for the maker's platform (Enterprise.Common.ActiveDirectory): the directory interfaces.
using System;
using System.Collections.Generic;
using System.Security.Principal;

namespace Enterprise.Common.ActiveDirectory
{
    public interface IActiveDirectoryConfigurationPartitionResolver
    {
        bool IsActiveDirectoryAvailable { get; }
    }

    public interface IActiveDirectoryPartitionResolver : IActiveDirectoryConfigurationPartitionResolver
    {
        string ServicesPartition { get; }
    }

    public interface IDirectoryEntryFactory
    {
        IDirectoryEntry CreateDirectoryEntry(string ldapPath);

        bool DoesDirectoryEntryExist(string ldapPath);

        IEnumerable<ActiveDirectoryObjectInfo> GetGroupsFromAd(string groupName);

        string[] GetGroupDistinguishedNameByCommonName(string commonName);

        ActiveDirectoryObjectInfo GetCurrentComputerFromAd();

        string GetServicesPartition();

        string GetConfigurationPartition();
    }

    public interface IDirectoryEntry : IDisposable
    {
        string DistinguishedName { get; }

        AdPropertyCollection Properties { get; }

        void CommitChanges();

        bool HasExtendedRight(IdentityReference identity, Guid extendedRightGuid);

        AdSearchResult Find(string ldapFilter, string[] propertiesToLoad);

        IDirectoryEntry CreateChild(string relativeName, string objectClass);

        void SetValues(string attribute, params string[] values);

        void DeleteTree();
    }

    public interface IWellKnownActiveDirectoryPathsProvider
    {
        string RootContainer { get; }

        string GlobalContainer { get; }
    }
}
