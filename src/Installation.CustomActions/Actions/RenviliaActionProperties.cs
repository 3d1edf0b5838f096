/*
 * Holds the Exchange-product values, on top of CommonActionProperties, that
 * RenviliaSaveAggregatedActionPropertiesAction fills from the session, configuration and
 * environment for the aggregated steps.
 */
using System;
using Enterprise.Installation.CustomActions;

namespace Installation.CustomActions.Actions
{
    public sealed class RenviliaActionProperties : CommonActionProperties
    {
        public ExchangeServerVersionAndRoles ExchangeServerVersionAndRoles { get; set; }
        public RenviliaFeatures InstallingFeatures { get; set; }
        public string ExchangeServerIdentity { get; set; }
        public Guid InstallationIdentifier { get; set; }
        public bool DoForceInstallServer { get; set; }
        public bool IsInBvtSession { get; set; }
        public bool KeepConfigurationAndDatabaseAfterUninstall { get; set; }
        public bool UseConfigurationAndDataSavedFromLastInstallation { get; set; }
        /// <summary>
        /// Process id of the helper started in GetImpersonationTokenHolderPid, not of the installer
        /// itself.
        /// </summary>
        public int InstallingUserTokenHolderPid { get; set; }
        public string InstallingUserSid { get; set; }
        public bool DoForceLiteInstall { get; set; }
    }
}
