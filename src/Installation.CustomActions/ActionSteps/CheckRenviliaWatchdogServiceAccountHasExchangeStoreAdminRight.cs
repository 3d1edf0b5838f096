/*
 * Checks that the watchdog service account, or one of its AD groups, holds the ms-Exch-Store-Admin
 * extended right on the Microsoft Exchange container in the services partition. The check runs
 * only for install, upgrade or repair on Exchange 2010 with the antivirus mailbox feature, and not
 * for a forced server install. ExecuteAction first looks up the right's GUID by name in the
 * configuration partition's Extended-Rights container. It then resolves the account SID and
 * expands it to its group SIDs. It throws a localized HumanReadableException when none of those
 * SIDs has the right. AD permission failures while reading are also turned into a localized
 * HumanReadableException.
 */
using System;
using System.Linq;
using Common.Helpers;
using Configuration.SecurityForExchange;
using Enterprise.Common;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.ExtensionAlgorithms;
using Enterprise.Common.Helpers.FlaggedEnum;
using Enterprise.Common.Localizing;
using System.Security.Principal;
using Enterprise.Common.Collections;
using Enterprise.Installation.CustomActions.ActionSteps;
using Microsoft.Deployment.WindowsInstaller;


namespace Installation.CustomActions.ActionSteps
{
    public sealed class CheckRenviliaWatchdogServiceAccountHasExchangeStoreAdminRight : RenviliaActionStepBase
    {
        public override bool ShouldExecute
        {
            get
            {
                // Этот шаг только тогда, когда соблюдаются все следующие условия:
                // Эти шаги выполняются при: Install OR Upgrade OR Repair.
                bool isInstallOrUpgradeOrRepair = IsInstallOrUpgradeOrRepair;
                // A forced server install skips this check entirely.
                bool isNotForceInstallServer =
                    !ActionStepEnvironment.InstallerEnvironment.ForceInstallServer;
                // Only Exchange 2010 is checked; any other detected version, including a missing
                // Exchange, returns false here.
                bool exchangeVersionIsExchange2010 =
                    Properties.ExchangeServerVersionAndRoles.Version == MicrosoftExchangeVersion.Exchange2010;
                // RenviliaWatchdog активен только при установке компонента: Anti-Virus mailbox.
                bool renviliaWatchdogIsEnabled =
                    Properties.InstallingFeatures.IsFlagSet(RenviliaFeatures.AntivirusMailbox);

                // All four conditions must hold. For example, an upgrade on Exchange 2010 without
                // the AntivirusMailbox flag returns false.
                return isInstallOrUpgradeOrRepair &&
                    isNotForceInstallServer &&
                    exchangeVersionIsExchange2010 &&
                    renviliaWatchdogIsEnabled;
            }
        }

        public override string ExecuteProgressBarText
        {
            get
            {
                return ResourceProvider.GetString_Installer_CheckExchageStoreAdminRightActionStepProgressText();
            }
        }

        public override ActionResult ExecuteAction()
        {
            try
            {
                // The container entry is disposed when the block exits, whether the check succeeds
                // or throws.
                using (IDirectoryEntry exchangeAdRootEntry = GetExchangeAdRootEntry())
                {
                    IDirectoryEntryFactory directoryEntryFactory = InstallerEnvironment.DirectoryEntryFactory;
                    Guid administerInformationStoreRightGuid = ConvertExtendedRightNameToGuid(directoryEntryFactory, "ms-Exch-Store-Admin");
                    var userGroupsProvider = new ActiveDirectoryUserGroupsProvider(directoryEntryFactory);
                    IdentityReference watchdogServiceAccountSid = GetWatchdogServiceAccountSid();
                    // Group membership is resolved through AD, so a right granted only to a group
                    // still counts for the account.
                    IdentityReference[] watchdogServiceAccountSidGroups = userGroupsProvider.GetGroupSecurityIdentifiersForUser(watchdogServiceAccountSid);
                    // The account's own SID comes first, followed by its groups. Any stops at the
                    // first SID that has the right, so later groups are not queried.
                    var sidsToCheck = watchdogServiceAccountSid.Yield().Concat(watchdogServiceAccountSidGroups);

                    // Кидать exception, если у аккаунта sids нет нужных прав. 
                    Guard.CheckTrue(sidsToCheck.Any(sid => exchangeAdRootEntry.HasExtendedRight(sid, administerInformationStoreRightGuid)),
                        () => new HumanReadableException(ResourceProvider.GetString_Installation_AddExchangeStoreAdminRightToWatchdogGroup()));
                    return ActionResult.Success;
                }
            }
            catch (ActiveDirectoryPermissionsException exception)
            {
                // Only ActiveDirectoryPermissionsException is wrapped here. The
                // HumanReadableException raised by the Guard check, and any other exception,
                // propagate unchanged.
                throw new HumanReadableException(ResourceProvider
                    .GetString_Installation_NotEnoughAdPermissionsOnMicrosoftExchangeContainer(), exception);
            }
        }

        private IdentityReference GetWatchdogServiceAccountSid()
        {
            // On a fresh install the account comes from the installer properties. In every other
            // mode it is read from the product's configured service account.
            if (IsInstall)
            {
                return Properties.ServiceAccount.GetSid(InstallerEnvironment.DirectoryEntryFactory);
            }
            string serviceAccount = ServiceAccountHelper.GetServiceAccount(InstallerEnvironment.ResourceProvider);
            // In case when service account is LocalSystem,
            // make the account of the current computer to have administer store right.
            if (serviceAccount.EqualsIgnoreCase("LocalSystem"))
            {
                return InstallerEnvironment.DirectoryEntryFactory.GetCurrentComputerFromAd().SecurityIdentifier;
            }
            // NTAccount.Translate throws IdentityNotMappedException if the account name cannot be
            // mapped to a SID.
            return new NTAccount(serviceAccount).Translate(typeof(SecurityIdentifier));
        }

        /// <summary>
        /// NOTE, this is ms exchange root container CN=Microsoft Exchange,CN=Services, NOT CN=Microsoft Exchange,CN=Services,CN=*, CN name container is org name.
        /// </summary>
        private IDirectoryEntry GetExchangeAdRootEntry()
        {
            // Builds the LDAP path from CN=Microsoft Exchange plus the services partition
            // distinguished name. For example, a partition of CN=Services,CN=Configuration,DC=corp
            // yields the Microsoft Exchange container directly under Services.
            string path = ADsPathUtilities.ToLdapPath("CN=Microsoft Exchange," + InstallerEnvironment.DirectoryEntryFactory.GetServicesPartition());

            return InstallerEnvironment.DirectoryEntryFactory.CreateDirectoryEntry(path);
        }

        /// <summary>
        /// https://technet.microsoft.com/en-us/library/bb310742.aspx - this link shows list of extended rights.
        /// Under `Extended-Rights` container each right has the attribute `rightsGuid`, so we get an extended right Guid by its name.  
        /// </summary>
        private static Guid ConvertExtendedRightNameToGuid(IDirectoryEntryFactory directoryEntryFactory, string extendedRightName)
        {
            // Extended rights live under the configuration partition, not under the Exchange
            // container.
            string exchangeExtendedRightsPath = ADsPathUtilities.ToLdapPath("CN=Extended-Rights," + directoryEntryFactory.GetConfigurationPartition());
            using (IDirectoryEntry directoryEntry = directoryEntryFactory.CreateDirectoryEntry(exchangeExtendedRightsPath))
            {
                // Searches by cn and reads only rightsGuid. Both Single calls throw
                // InvalidOperationException if the search returns zero or several entries, or if
                // an entry's rightsGuid holds other than exactly one value.
                return directoryEntry.Find("(cn=" + extendedRightName + ")", new[] { "rightsGuid" }).Items
                    .Select(item => item["rightsGuid"].Single()).Select(value => value.GetGuid()).Single();
            }
        }
    }
}
