/*
 * Reads the local Exchange role registry keys and queries Active Directory to set installer
 * session properties, and stops setup when a prerequisite fails. ExecuteAction runs five steps in
 * order. It writes the Exchange version and roles, writes a "1"/"0" installability flag for each
 * feature, and logs the role registry subkeys. It then runs the Active Directory access check and
 * the duplicate-group check, and either one can throw HumanReadableException to abort. The roles
 * found at construction are cached in _installedRoles, while the static
 * ExchangeServerVersionAndRoles property reads the registry again on every access.
 */
namespace Installation.CustomActions.Actions
{
    using Installation.CustomActions.ExchangeAccess;
    using Configuration.SecurityForExchange;
    using Enterprise.Common.ActiveDirectory;
    using Enterprise.Common.Collections;
    using Enterprise.Common.Helpers.FlaggedEnum;
    using Enterprise.Common.Logging;
    using Enterprise.Configuration;
    using Microsoft.Deployment.WindowsInstaller;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;

    public sealed class DetectExchangeServerVersionAndFeaturesInstallabilityAction : ExchangeCustomActionBase
    {
        private readonly ExchangeServerRoles _installedRoles;

        private const string SilentFeatures = "SILENT_FEATURES";
        private const string MailboxAntivirusInstallable = "MAILBOX_ANTIVIRUS_INSTALLABLE";
        private const string TransportAntivirusInstallable = "TRANSPORT_ANTIVIRUS_INSTALLABLE";
        private const string AntispamInstallable = "ANTISPAM_INSTALLABLE";
        private const string DlpInstallable = "DLP_INSTALLABLE";
        private const string CasFrontendInstallable = "CASFRONTEND_INSTALLABLE";

        private const string LegacyRenviliaUninstallRegistryPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{425637F9-D608-4164-AFAB-7EC809D5907B}";
        private const string VersionRegistryName = "Version";

        private const string ConfiguredVersion = "ConfiguredVersion";

        public DetectExchangeServerVersionAndFeaturesInstallabilityAction(IRenviliaInstallerEnvironment installerEnvironment)
            : base(installerEnvironment)
        {
            // When the registry lookup yields null, NoRelevantRoles is used, so the later
            // comparisons against NoRelevantRoles treat the server as having no Exchange roles.
            _installedRoles = ExchangeServerVersionAndRoles?.Roles ?? ExchangeServerRoles.NoRelevantRoles;

            InstallerEnvironment.Logger.WriteInformation("DetectExchangeServerVersionAndFeaturesInstallabilityAction: InstallerEnvironment reported the following Roles = " + _installedRoles);
        }

        protected override ActionResult ExecuteAction()
        {
            SetMsExchangeVersionAndRolesProperties();

            SetFeaturesInstallabilityProperties();

            LogMsExchangeRolesRegistry();

            // Both Active Directory checks run after the session properties and registry log are
            // written, so those are already set when a check throws.
            EnsureInstallingUserHasActiveDirectoryAccess();

            EnsureAdContainsSingleInstancesOfProductSecurityGroups();

            return ActionResult.Success;
        }

        private static string MsExchangeRolesRegistryPath => ExchangeConstants.MicrosoftExchange2013RoleRegistryKeyPath;

        /// <summary>
        /// Any role with a non-empty ConfiguredVersion under the role key path makes this report
        /// Exchange2016 with all found roles ORed together; if no role has one, ExchangeIsMissing
        /// is returned.
        /// </summary>
        private static ExchangeServerVersionAndRoles ExchangeServerVersionAndRoles
        {
            get
            {
                var configuredRoles = GetExchangeServerRoleConfiguredVersions(MsExchangeRolesRegistryPath).ToArray();

                // The Any() guard is required because AggregateExchangeServerRoles uses Aggregate
                // without a seed, which throws on an empty sequence.
                return configuredRoles.Any()
                    ? new ExchangeServerVersionAndRoles(MicrosoftExchangeVersion.Exchange2016, AggregateExchangeServerRoles(configuredRoles))
                    : ExchangeServerVersionAndRoles.ExchangeIsMissing;
            }
        }

        /// <summary>
        /// True when the uninstall key has a non-empty Version value in either the 32-bit registry
        /// view or the default LocalMachine view, so a legacy install registered under either view
        /// is detected.
        /// </summary>
        private static bool IsLegacyRenviliaInstalled 
            => 
            !string.IsNullOrEmpty(Enterprise.Common.Helpers.RegistryHelper.GetValue(Enterprise.Common.Helpers.RegistryHelper.LocalMachine32, LegacyRenviliaUninstallRegistryPath, VersionRegistryName)) ||
            !string.IsNullOrEmpty(Enterprise.Common.Helpers.RegistryHelper.GetValue(Microsoft.Win32.Registry.LocalMachine, LegacyRenviliaUninstallRegistryPath, VersionRegistryName));

        private void EnsureAdContainsSingleInstancesOfProductSecurityGroups()
        {
            var forceInstallServer = InstallerEnvironment.ForceInstallServer;
            var isEdgeTransportInstalled = InstallerEnvironment.ExchangeRolesProvider.IsEdgeTransportRoleExist;                  
            // Builds its own resolver instead of using
            // InstallerEnvironment.ActiveDirectoryPartitionResolver, which the access check uses.
            var isAdActive = new ActiveDirectoryPartitionResolver(new DirectoryEntryFactory(InstallerEnvironment.Logger, false, true), InstallerEnvironment.Logger).IsActiveDirectoryAvailable;
            
            // Skipped for forced server installs, when the Edge Transport role exists, or when
            // Active Directory is unreachable; the first duplicated group ends the loop by
            // throwing.
            if (!forceInstallServer && !isEdgeTransportInstalled && isAdActive)
            {
                string[] groupNames =
                {
                    "Renvilia AV Operators",
                    "Renvilia AV Security Officers",
                    "Renvilia Administrators",
                    "Renvilia Watchdog Service"
                };

                foreach (var name in groupNames)
                {
                    CheckGroupHasNoMoreThanOneInstanceInAd(name);
                }
            }
        }

        private void CheckGroupHasNoMoreThanOneInstanceInAd(string groupName)
        {
            var groupDistinguishedNames =
                InstallerEnvironment.DirectoryEntryFactory.GetGroupDistinguishedNameByCommonName(groupName);

            // Zero or one match passes; with two or more, the message lists every distinguished
            // name, each on its own line.
            if (groupDistinguishedNames.Length > 1)
            {
                throw new Enterprise.Common.HumanReadableException(Enterprise.Common.Localizing.EnterpriseResourcesStringsResourceProviderHelper.GetString_Installation_MoreThanOneGroupShouldNotExist(InstallerEnvironment.ResourceProvider, groupName, Environment.NewLine + groupDistinguishedNames.JoinToString(Environment.NewLine)));
            }
        }

        private void EnsureInstallingUserHasActiveDirectoryAccess()
        {
            var forceInstallServer = InstallerEnvironment.ForceInstallServer;
            var isEdgeTransportInstalled = InstallerEnvironment.ExchangeRolesProvider.IsEdgeTransportRoleExist;
            var isExchangeRoleInstalled = _installedRoles != ExchangeServerRoles.NoRelevantRoles;
            // Example: Mailbox role present, not forced, no Edge Transport gives a client install,
            // which then requires Active Directory to be reachable.
            var isInstallAsClient = isExchangeRoleInstalled && !forceInstallServer && !isEdgeTransportInstalled;
            var isAdActive = InstallerEnvironment.ActiveDirectoryPartitionResolver.IsActiveDirectoryAvailable;

            if (isInstallAsClient && !isAdActive)
            {
                // The domain controller addresses are logged for diagnosis; lookup failures come
                // back as text rather than hiding the real error.
                Log($"There is problem with active directory availability. DC DNS Address list: {GetDomainControllerDnsAddressList()}", EventSeverity.Info);

                throw new Enterprise.Common.HumanReadableException(
                    Enterprise.Common.Localizing.ResourcesStringsResourceProviderHelper.GetString_InstallationActionStep_ActiveDirectoryPermissionsForInstallingUserRequiredError(InstallerEnvironment.ResourceProvider));
            }

            // Short-circuiting means the membership lookup runs only when no same-or-newer product
            // version is installed, so reinstalling the same version skips it; a missing
            // administrators group also passes as a first install.
            if (!forceInstallServer && !isEdgeTransportInstalled && !IsThisOrNewerProductVersionInstalled() &&
                !IsFirstInstallOrInstallingUserIsRenviliaAdministrator())
            {
                throw new Enterprise.Common.HumanReadableException(
                    Enterprise.Common.Localizing.ResourcesStringsResourceProviderHelper.GetString_InstallationActionStep_InstallingUserIsRenviliaAdministratorRequiredError(InstallerEnvironment.ResourceProvider));
            }
        }

        private bool IsThisOrNewerProductVersionInstalled()
        {
            // new Version throws if ProductVersion is not a parsable version string.
            var thisVersion = new Version(SessionManager.ProductVersion);
            Version installedVersion;
            // A failed read of the installed version yields false, so the administrator check
            // still runs.
            return TryGetInstalledProductVersion(out installedVersion) && installedVersion.IsLargerOrEqualTo(thisVersion);
        }

        private bool TryGetInstalledProductVersion(out Version installedVersion)
        {
            var tempDir = new Enterprise.Common.Utilities.TemporaryDirectory();
            // The configuration manager is created over a fresh temporary directory path.
            var configurationManager = InstallerEnvironment.CreateConfigurationManager(tempDir.Path);

            try
            {
                var version = configurationManager.Load<IProductVersionSubsetGlobal>().ProductVersion;
                Log("Current ProductVersion from IProductVersionSubsetGlobal: '" + version + "'", EventSeverity.Info);
                installedVersion = new Version(version);
                return true;
            }
            catch (System.Runtime.InteropServices.COMException exception)
            {
                Log($"Error occured on get version of installed product: {exception.Message}, errorCode: {exception.ErrorCode}", EventSeverity.Error);
                installedVersion = null;
                return false;
            }
        }

        private bool IsFirstInstallOrInstallingUserIsRenviliaAdministrator()
        {
            var adminsGroupList = InstallerEnvironment.DirectoryEntryFactory.GetGroupsFromAd("Renvilia Administrators");

            // No administrators group in Active Directory is treated as a first install.
            if (!adminsGroupList.Any())
            {
                return true;
            }

            // Throws on duplicates, which guarantees that Single() below sees exactly one entry.
            CheckGroupHasNoMoreThanOneInstanceInAd("Renvilia Administrators");
            using (var currentUser = System.DirectoryServices.AccountManagement.UserPrincipal.Current)
            using (var adminsGroup = InstallerEnvironment.DirectoryEntryFactory.CreateDirectoryEntry(ADsPathUtilities.ToLdapPath(adminsGroupList.Single().DistinguishedName)))
            {
                InstallerEnvironment.Logger.WriteInformation("Current user name: " + currentUser.DistinguishedName);
                string[] groupMembers = adminsGroup.Properties["member"].Values.Select(item => item.GetString()).ToArray();
                InstallerEnvironment.Logger.WriteInformation("Renvilia Administrators group members: " + groupMembers.JoinToString(","));
                // The user's distinguished name must exactly match one of the group's member
                // values, so only direct membership counts; membership through a nested group is
                // not expanded here.
                return groupMembers.Contains(currentUser.DistinguishedName);
            }
        }

        private static string GetDomainControllerDnsAddressList()
        {
            return Enterprise.Common.ExceptionHandling.CriticalExceptionSafeHandle(() =>
            {
                // Resolves the domain controller name through DNS and joins all of its addresses
                // with ", ".
                return string.Join(", ", Dns.GetHostEntry(Common.ActiveDirectory.AdamHelper.GetDcName()).AddressList.Select(address => address.ToString()));
            }, Enterprise.Common.ExceptionHandling.ConvertToString);
        }

        /// <summary>
        /// ORs every found role together, for example HubTransportRole and MailboxRole yield
        /// HubTransportRole | MailboxRole; the only caller guarantees the input is non-empty.
        /// </summary>
        private static ExchangeServerRoles AggregateExchangeServerRoles(IEnumerable<KeyValuePair<ExchangeServerRoles, string>> configuredRoles) 
            =>
            configuredRoles
                .Select(roleVersion => roleVersion.Key)
                .Aggregate((accumulator, role) => accumulator | role);

        /// <summary>
        /// Tries every ExchangeServerRoles value and reads ConfiguredVersion from the subkey formed
        /// by appending the role's name to the path; roles with a missing or empty value are
        /// dropped.
        /// </summary>
        private static IEnumerable<KeyValuePair<ExchangeServerRoles, string>> GetExchangeServerRoleConfiguredVersions(string registryKeyPath)
        {
            return
                EnumExtensions
                .GetValues<ExchangeServerRoles>()
                .Select(role => new { role, roleVersion = GetExchangeRoleConfiguredVersion(role, registryKeyPath) })
                .Where(roleWithVersion => !string.IsNullOrEmpty(roleWithVersion.roleVersion.Value))
                .Select(roleWithVersion => roleWithVersion.roleVersion);
        }

        private static KeyValuePair<ExchangeServerRoles, string> GetExchangeRoleConfiguredVersion(ExchangeServerRoles role, string registryKeyPath)
        {
            return new KeyValuePair<ExchangeServerRoles, string>(
                role,
                Enterprise.Common.Helpers.RegistryHelper.GetValue(Microsoft.Win32.Registry.LocalMachine, registryKeyPath + role, ConfiguredVersion, string.Empty));
        }

        private void LogMsExchangeRolesRegistry()
        {
            InstallerEnvironment.Logger.WriteInformation("DetectExchangeServerVersionAndFeaturesInstallabilityAction: Serializing registry:");
            // Without relevant roles nothing is serialized.
            if (_installedRoles == ExchangeServerRoles.NoRelevantRoles)
            {
                InstallerEnvironment.Logger.WriteInformation("Since no relevant Exchange roles are found, no data is to be serialized.");
                return;
            }
            var serializer = new Enterprise.Common.RegistryTools.RegistrySerializer(InstallerEnvironment.XmlSerializerProvider);

            foreach (ExchangeServerRoles role in EnumExtensions.GetValues<ExchangeServerRoles>())
            {
                // Each role's subkey under LocalMachine is serialized and logged with the role
                // name as prefix.
                InstallerEnvironment.Logger.WriteInformation($"{role} "
                    + serializer.SerializeRegistry(
                        MsExchangeRolesRegistryPath + role,
                        Microsoft.Win32.Registry.LocalMachine));
            }
        }

        private void SetFeaturesInstallabilityProperties()
        {
            // Mailbox antivirus is driven by Feature.AvVsapi and transport antivirus by
            // Feature.Antivirus; each property gets "1" or "0".
            InstallerEnvironment.Session[AntispamInstallable] = ToIntString(CheckServerFeatureInstallability(Feature.Antispam));
            InstallerEnvironment.Session[TransportAntivirusInstallable] = ToIntString(CheckServerFeatureInstallability(Feature.Antivirus));
            InstallerEnvironment.Session[MailboxAntivirusInstallable] = ToIntString(CheckServerFeatureInstallability(Feature.AvVsapi));
            InstallerEnvironment.Session[DlpInstallable] = ToIntString(CheckServerFeatureInstallability(Feature.Dlp));
            InstallerEnvironment.Session[CasFrontendInstallable] = ToIntString(CheckCasFrontendFeatureInstallability());
        }

        private void SetMsExchangeVersionAndRolesProperties()
        {
            var exchangeServerVersionAndRoles = ExchangeServerVersionAndRoles;

            // A null result clears both properties to empty strings.
            if (exchangeServerVersionAndRoles == null)
            {
                InstallerEnvironment.Session[WellKnownSessionPropertyNames.ExchangeVersionKey] = String.Empty;
                InstallerEnvironment.Session[WellKnownSessionPropertyNames.ExchangeRolesKey] = String.Empty;
            }
            else
            {
                InstallerEnvironment.Session[WellKnownSessionPropertyNames.ExchangeVersionKey] = Enum.GetName(typeof (MicrosoftExchangeVersion), exchangeServerVersionAndRoles.Version);
                InstallerEnvironment.Session[WellKnownSessionPropertyNames.ExchangeRolesKey] = exchangeServerVersionAndRoles.Roles.ToString();        
            }

            InstallerEnvironment.Logger.WriteInformation(
                "DetectExchangeServerVersionAndFeaturesInstallabilityAction has set MSEXCHANGE_VERSION property to the value '" + InstallerEnvironment.Session[WellKnownSessionPropertyNames.ExchangeVersionKey] + "' and MSEXCHANGE_INSTALLEDROLES property to the value '" + InstallerEnvironment.Session[WellKnownSessionPropertyNames.ExchangeRolesKey] + "'");
        }

        private bool CheckServerFeatureInstallability(Feature feature)
        {
            // ForceInstallServer makes every feature installable; otherwise the feature must be
            // silently allowed, no legacy install may exist, Windows must be 64-bit, and the
            // installed roles must support it.
            return InstallerEnvironment.ForceInstallServer || (IsFeatureSilentlyAllowed(feature) && !IsLegacyRenviliaInstalled && WindowsSystemBitnessDetector.Is64Bit && InstalledExchangeRolesSupportFeature(feature));
        }
        
        private bool CheckCasFrontendFeatureInstallability()
        {
            // Unlike the other features, this ignores ForceInstallServer and SILENT_FEATURES, and
            // the roles must equal FrontendTransportRole exactly, so a server that also has any
            // other role gets "0"; the registry is read twice through the property.
            return
                !IsLegacyRenviliaInstalled &&
                WindowsSystemBitnessDetector.Is64Bit &&
                ExchangeServerVersionAndRoles.Version == MicrosoftExchangeVersion.Exchange2016 &&
                ExchangeServerVersionAndRoles.Roles == ExchangeServerRoles.FrontendTransportRole;
        }

        private bool IsFeatureSilentlyAllowed(Feature feature)
        {
            var silentFeatures = InstallerEnvironment.Session[SilentFeatures];

            // An unset or empty SILENT_FEATURES allows every feature.
            if (string.IsNullOrEmpty(silentFeatures))
            {
                return true;
            }

            // Enum.Parse accepts a name, comma-separated names or a number and throws
            // ArgumentException for an unknown name; for example, "Antispam, Dlp" allows those two
            // and leaves Antivirus not allowed.
            var silentFeaturesEnum = (Feature) Enum.Parse(typeof (Feature), silentFeatures);

            return silentFeaturesEnum.IsFlagSet(feature);
        }

        private bool InstalledExchangeRolesSupportFeature(Feature feature)
        {
            // Only these four features are mapped, so any other Feature would throw
            // KeyNotFoundException at the indexer; CAS frontend installability is checked
            // separately.
            var featureRolesMapping = new Dictionary<Feature, ExchangeServerRoles>
            {
                {Feature.Antispam, ExchangeServerRoles.HubTransportRole | ExchangeServerRoles.EdgeTransportRole},
                {Feature.AvVsapi, ExchangeServerRoles.MailboxRole},
                {Feature.Antivirus, ExchangeServerRoles.HubTransportRole | ExchangeServerRoles.EdgeTransportRole},
                {Feature.Dlp, ExchangeServerRoles.HubTransportRole}
            };

            return _installedRoles.IsFlagSet(featureRolesMapping[feature]);
        }

        private static string ToIntString(bool value)
        {
            return value ? "1" : "0";
        }
    }
}
