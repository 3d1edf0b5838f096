using Common;
using Common.ActiveDirectory;
using Common.ActiveDirectoryConfigurationStorage;
using Common.Configuration.SubsetsInformation;
using Configuration.SecurityForExchange.Profiles;
using Configuration.SecurityForExchange.ExchangeWebServices;
using Enterprise.Installation.CustomActions;
using Enterprise.Configuration;
using Enterprise.Configuration.Persistence;
using Enterprise.Configuration.Storage;
using Enterprise.Configuration.SubsetTraits;
using ClusterAwareness.Interfaces;

namespace Installation.CustomActions
{
    /// <summary>
    /// Installer environment with product-specific services on top of IInstallerEnvironment. It
    /// provides Active Directory container management and access rights, Exchange role and server
    /// identity lookup, and subset naming and typing. It also creates configuration and storage
    /// factories bound to an installation directory and, where given, a product profile.
    /// ForceInstallServer is the only settable member.
    /// </summary>
    public interface IRenviliaInstallerEnvironment : IInstallerEnvironment
    {
        /// <summary>
        /// Gets or sets a value indicating whether force install server is enabled
        /// </summary>
        bool ForceInstallServer { get; set; }

        /// <summary>
        /// Gets DagClusterWatcher instance.
        /// </summary>
        IDagClusterWatcher DagClusterWatcher { get; }

        /// <summary>
        /// LDAP manager for RENVILIA containers
        /// </summary>
        RenviliaActiveDirectoryContainerManager RenviliaActiveDirectoryContainerManager { get; }

        /// <summary>
        /// Component that provides installation information
        /// </summary>
        IExchangeServerIdentityProvider ExchangeServerIdentityProvider { get; }

        /// <summary>
        /// Contains information about configuration that is used in setup
        /// </summary>
        ISubsetDescriptionProvider SubsetDescriptionProvider { get; }

        /// <summary>
        /// Component that allows to get information about Exchange server roles that are installed
        /// </summary>
        IExchangeRolesProvider ExchangeRolesProvider { get; }

        /// <summary>
        /// Component that is used for getting subset name for given subset type
        /// </summary>
        ISubsetNameGetter SubsetNameGetter { get; }

        /// <summary>
        /// Component that is used for getting types of subsets by their names
        /// </summary>
        ISubsetTypeManager SubsetTypeManager { get; }

        /// <summary>
        /// Component that is used for setting access rights for RENVILIA containers in Active Directory
        /// </summary>
        IActiveDirectoryContainerAccessRightsSetter ActiveDirectoryContainerAccessRightsSetter { get; }

        /// <summary>
        /// Component for setting access rights for Active Directory objects that represent product subsets
        /// </summary>
        DirectoryEntryUserAccessSetter DirectoryEntryUserAccessSetter { get; }

        /// <summary>
        /// Creates configuration manager for given profile of current product
        /// </summary>
        /// <param name="installationDirectory">Installation directory of current product</param>
        /// <param name="profile">Product profile to operate with</param>
        /// <returns>Configuration manager for given profile of current product</returns>
        IConfigurationManager CreateProfileConfigurationManager(string installationDirectory, IProfileSettings profile);

        /// <summary>
        /// Creates subset storage factory for given profile of current product
        /// </summary>
        /// <param name="installationDirectory">Installation directory of current product</param>
        /// <param name="profile">Product profile to operate with</param>
        /// <returns>Subset storage factory for given profile of current product</returns>
        ISubsetStorageFactory CreateProfileStorageFactory(string installationDirectory, IProfileSettings profile);
        /// <summary>
        /// Counterpart of CreateProfileStorageFactory for subset storage of the previous product
        /// version. It takes the same installation directory and profile arguments, so the
        /// previous-version data of a profile can be reached next to the current one.
        /// </summary>
        ISubsetStorageFactory CreateProfilePreviousProductVersionSubsetStorageFactory(string installationDirectory, IProfileSettings profile);
        /// <summary>
        /// Server-wide counterpart of CreateServerStorageFactory for the previous product version.
        /// It takes no profile, matching the server factory for the current version.
        /// </summary>
        ISubsetStorageFactory CreateServerPreviousProductVersionSubsetStorageFactory(string installationDirectory);

        /// <summary>
        /// Creates subset storage factory for current product
        /// </summary>
        /// <param name="installationDirectory">Installation directory of current product</param>
        /// <returns>Subset storage factory for given profile of current product</returns>
        ISubsetStorageFactory CreateServerStorageFactory(string installationDirectory);

        /// <summary>
        /// Creates components that allows to get permissions for subsets based on given profiles
        /// </summary>
        /// <param name="installationDirectory">Directory where product is installed</param>
        /// <returns>Instance of the component</returns>
        SubsetUserAccessProvider CreateSubsetUserAccessProvider(string installationDirectory);

        /// <summary>
        /// Component that allows to check whether a domain user is a member of certain RENVILIA roles
        /// </summary>
        IDomainUserMemberOfUserRoleChecker CreateDomainUserMemberOfUserRoleChecker();
    }
}
