/*
 * Typed accessors for the product's localized strings, used by installer steps and the KSC plugin
 * registration. Each method hands a literal key, matching its own name without the GetString_
 * prefix, to IResourceProvider.GetString. Only the impersonation-rights message is formatted;
 * every other text is returned as stored. The key literal, not the method name, decides the
 * lookup, so it must match the resource entry character for character, even where the spelling is
 * unusual.
 */
namespace Enterprise.Common.Localizing
{
    public static class ResourcesStringsResourceProviderHelper
    {
        /// <summary>
        /// Returned without string.Format, so braces in the resource text stay literal here.
        /// </summary>
        public static string GetString_Installer_NoSupportedRenviliaVersionOnUpgrading(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_NoSupportedRenviliaVersionOnUpgrading");

        public static string GetString_Installation_WatchdogNotEnoughAdPermissions(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installation_WatchdogNotEnoughAdPermissions");

        /// <summary>
        /// Formats with the provider's Culture, not the thread culture. For example, text "Could
        /// not add rights for {0}." with groupName "Admins" yields "Could not add rights for
        /// Admins.". A null groupName formats as an empty string, and a placeholder above {0} in
        /// the text throws FormatException.
        /// </summary>
        public static string GetString_Installation_AddImpersonationRightsFailed(this IResourceProvider resourceProvider, string groupName) => string.Format(resourceProvider.Culture, resourceProvider.GetString("Installation_AddImpersonationRightsFailed"), groupName);

        public static string GetString_Installer_NotAbleToDeleteProductFolder(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_NotAbleToDeleteProductFolder");

        public static string GetString_PatchInstallation_Succeeded(this IResourceProvider resourceProvider) => resourceProvider.GetString("PatchInstallation_Succeeded");

        /// <summary>
        /// These two error texts are separate keys, so a caller can show the missing-permission
        /// case and the not-an-administrator case differently.
        /// </summary>
        public static string GetString_InstallationActionStep_ActiveDirectoryPermissionsForInstallingUserRequiredError(this IResourceProvider resourceProvider) => resourceProvider.GetString("InstallationActionStep_ActiveDirectoryPermissionsForInstallingUserRequiredError");

        public static string GetString_InstallationActionStep_InstallingUserIsRenviliaAdministratorRequiredError(this IResourceProvider resourceProvider) => resourceProvider.GetString("InstallationActionStep_InstallingUserIsRenviliaAdministratorRequiredError");

        /// <summary>
        /// The 2007 and 2010 warnings are distinct entries, and each is returned unformatted.
        /// </summary>
        public static string GetString_Exchange2007NotSupportedWarning(this IResourceProvider resourceProvider) => resourceProvider.GetString("Exchange2007NotSupportedWarning");

        public static string GetString_Exchange2010NotSupportedWarning(this IResourceProvider resourceProvider) => resourceProvider.GetString("Exchange2010NotSupportedWarning");

        /// <summary>
        /// The agent names below come from resources, so their text varies with the provider's
        /// language and brand data instead of being fixed in code.
        /// </summary>
        public static string GetString_Installer_AntispamFilterAgentName(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_AntispamFilterAgentName");

        public static string GetString_Installer_RoutingAntispamFilterAgentName(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_RoutingAntispamFilterAgentName");

        public static string GetString_Installer_AntivirusFilterAgentName(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_AntivirusFilterAgentName");

        public static string GetString_Installer_FrontendCasAgentName(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_FrontendCasAgentName");

        public static string GetString_Installer_DlpFilterAgentName(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_DlpFilterAgentName");

        /// <summary>
        /// Status texts for the antispam, transport and frontend CAS install actions. Each one is a
        /// plain lookup with no parameters.
        /// </summary>
        public static string GetString_Installer_ActionStatusMessageInstallAntispamAction(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_ActionStatusMessageInstallAntispamAction");

        public static string GetString_Installer_ActionStatusMessageInstallTransportAction(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_ActionStatusMessageInstallTransportAction");

        public static string GetString_Installer_ActionStatusMessageInstallFrontendCasAction(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_ActionStatusMessageInstallFrontendCasAction");

        /// <summary>
        /// The console name, description and manufacturer are looked up separately, so each can be
        /// localized on its own.
        /// </summary>
        public static string GetString_Installer_MmcConsoleName(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_MmcConsoleName");

        public static string GetString_Installer_MmcConsoleDescription(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_MmcConsoleDescription");

        public static string GetString_Installer_ManufacturerForAdminConsole(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_ManufacturerForAdminConsole");

        /// <summary>
        /// The key literal is copied exactly from the resource entry name. Editing only the method
        /// name keeps the lookup working, but editing the literal changes the key.
        /// </summary>
        public static string GetString_Installer_CheckExchageStoreAdminRightActionStepProgressText(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_CheckExchageStoreAdminRightActionStepProgressText");

        public static string GetString_Installation_AddExchangeStoreAdminRightToWatchdogGroup(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installation_AddExchangeStoreAdminRightToWatchdogGroup");

        public static string GetString_Installation_NotEnoughAdPermissionsOnMicrosoftExchangeContainer(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installation_NotEnoughAdPermissionsOnMicrosoftExchangeContainer");

        public static string GetString_Installer_NotAbleToDeleteProductBasesFolder(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_NotAbleToDeleteProductBasesFolder");

        /// <summary>
        /// Returns the localized name of the root Active Directory container as stored, with no
        /// path syntax added here.
        /// </summary>
        public static string GetString_Installer_RootActiveDirectoryContainerName(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_RootActiveDirectoryContainerName");

        /// <summary>
        /// RegisterRenviliaKscPluginAction uses this title and the subtitle below for the antivirus
        /// summary statistics.
        /// </summary>
        public static string GetString_Installer_KscAvSummaryStatisticsTitle(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_KscAvSummaryStatisticsTitle");

        public static string GetString_Installer_KscAvSummaryStatisticsSubTitle(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_KscAvSummaryStatisticsSubTitle");

        /// <summary>
        /// This antispam pair feeds the extra AsSummaryStatistics dashboard entry registered by
        /// RegisterRenviliaKscPluginAction.
        /// </summary>
        public static string GetString_Installer_KscAsSummaryStatisticsTitle(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_KscAsSummaryStatisticsTitle");

        public static string GetString_Installer_KscAsSummaryStatisticsSubTitle(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_KscAsSummaryStatisticsSubTitle");

        /// <summary>
        /// RenviliaKscApplicationProblemsProvider pairs this text and the antispam variant below
        /// with fixed problem Guids. Each text is resolved again on every call.
        /// </summary>
        public static string GetString_Installer_KscProblemAntivirusBasesOutdated(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_KscProblemAntivirusBasesOutdated");

        public static string GetString_Installer_KscProblemAntispamBasesOutdated(this IResourceProvider resourceProvider) => resourceProvider.GetString("Installer_KscProblemAntispamBasesOutdated");
    }
}
