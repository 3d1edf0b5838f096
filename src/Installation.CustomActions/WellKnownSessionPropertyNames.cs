namespace Installation.CustomActions
{
    /// <summary>
    /// Holds well known session property names
    /// </summary>
    public static class WellKnownSessionPropertyNames
    {
        /// <summary>
        /// Exchange version 
        /// </summary>
        public const string ExchangeVersionKey = "MSEXCHANGE_VERSION";

        /// <summary>
        /// Installed Exchange roles, semicolon delimited. 
        /// Supported values so far are: {MAILBOX, HUB-TRANSPORT, EDGE-TRANSPORT}
        /// </summary>
        public const string ExchangeRolesKey = "MSEXCHANGE_INSTALLEDROLES";

        /// <summary>
        /// Keep configuration and database after uninstall.
        /// </summary>
        public const string KeepConfigurationAndDatabaseAfterUninstall = "KEEPCONFIGURATIONANDDATABASEAFTERUNINSTALL";
    }
}
