/*
 * Extension methods that read fixed, brand-independent resource keys from an IResourceProvider.
 * Each method passes its own name, without the GetString_ prefix, as the key, and returns the
 * provider's text unformatted. Renaming a method does not change its key; the string literal alone
 * decides the lookup.
 */
namespace Enterprise.Common.Localizing
{
    public static class ResourcesBrandInvariantResourceProviderHelper
    {
        /// <summary>
        /// Whatever GetString returns for a missing key passes straight through, since no fallback
        /// is applied here.
        /// </summary>
        public static string GetString_Installer_ServiceName(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_ServiceName");

        public static string GetString_Installation_ProductId(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installation_ProductId");

        public static string GetString_Installer_ProductFoldersSubsetRegistryPath(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_ProductFoldersSubsetRegistryPath");

        public static string GetString_PerformanceCounters_MailboxAntivirusCategoryName(this IResourceProvider resourceProvider) => resourceProvider.GetString("PerformanceCounters_MailboxAntivirusCategoryName");

        public static string GetString_PerformanceCounters_TransportAntivirusCategoryName(this IResourceProvider resourceProvider) => resourceProvider.GetString("PerformanceCounters_TransportAntivirusCategoryName");

        public static string GetString_PerformanceCounters_AntispamCategoryName(this IResourceProvider resourceProvider) => resourceProvider.GetString("PerformanceCounters_AntispamCategoryName");
    }
}
