/*
 * Builds the LDAP path of the global container from a new WellKnownActiveDirectoryPathsProvider,
 * created from the given resources and partition resolver on every call.
 */
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.Localizing;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public static class ActiveDirectoryConfigurationHelper
    {
        public static string GetGlobalContainerLdapPath(IResourceProvider resourceProvider, IActiveDirectoryPartitionResolver partitionResolver)
            => new WellKnownActiveDirectoryPathsProvider(resourceProvider, partitionResolver).GlobalContainer.ToLdapPath();
    }
}
