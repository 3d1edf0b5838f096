// Stand-in for the maker's platform (Enterprise.Common.Localizing): accessors of the platform strings (Resources/Strings.resx).
namespace Enterprise.Common.Localizing
{
    public static class EnterpriseResourcesStringsResourceProviderHelper
    {
        public static string GetString_Installation_SetspnTimeout(this IResourceProvider resourceProvider, string accountName, string serverName)
            => Format(resourceProvider, "Installation_SetspnTimeout", accountName, serverName);

        public static string GetString_Installation_SetspnDuplicateFound(this IResourceProvider resourceProvider)
            => resourceProvider.GetString("Installation_SetspnDuplicateFound");

        public static string GetString_Installation_SetspnNotEnoughPermissions(this IResourceProvider resourceProvider, string accountName, string serverName)
            => Format(resourceProvider, "Installation_SetspnNotEnoughPermissions", accountName, serverName);

        public static string GetString_Installation_SetspnCommonError(this IResourceProvider resourceProvider, string accountName, string serverName, string errorOutput)
            => Format(resourceProvider, "Installation_SetspnCommonError", accountName, serverName, errorOutput);

        public static string GetString_Installer_ProgressTextStartServices(this IResourceProvider resourceProvider)
            => resourceProvider.GetString("Installer_ProgressTextStartServices");

        public static string GetString_Installation_CannotDeleteServerInformationFromActiveDirectory(this IResourceProvider resourceProvider)
            => resourceProvider.GetString("Installation_CannotDeleteServerInformationFromActiveDirectory");

        public static string GetString_Installation_MoreThanOneGroupShouldNotExist(this IResourceProvider resourceProvider, string groupName, string groupDistinguishedNames)
            => Format(resourceProvider, "Installation_MoreThanOneGroupShouldNotExist", groupName, groupDistinguishedNames);

        public static string GetString_Installation_EventLogCreation_CommonError(this IResourceProvider resourceProvider)
            => resourceProvider.GetString("Installation_EventLogCreation_CommonError");

        public static string GetString_Installer_NagentRestartFailed(this IResourceProvider resourceProvider)
            => resourceProvider.GetString("Installer_NagentRestartFailed");

        private static string Format(IResourceProvider resourceProvider, string name, params object[] args)
            => string.Format(resourceProvider.Culture, resourceProvider.GetString(name), args);
    }
}
