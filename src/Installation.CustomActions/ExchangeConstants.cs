namespace Installation.CustomActions
{
    /// <summary>
    /// Holds constants that are related to Exchange
    /// </summary>
    public static class ExchangeConstants
    {
        /// <summary>
        /// Holds registry path that determines the location of the Exchange Server role information for Exchange Server 2007
        /// </summary>
        public const string MicrosoftExchange2007RoleRegistryKeyPath = @"SOFTWARE\Microsoft\Exchange\v8.0\";

        /// <summary>
        /// Holds registry path that determines the location of the Exchange Server role information for Exchange Server 2010
        /// </summary>
        public const string MicrosoftExchange2010RoleRegistryKeyPath = @"SOFTWARE\Microsoft\ExchangeServer\v14\";

        /// <summary>
        /// Holds registry path that determines the location of the Exchange Server role information for Exchange Server 2013
        /// </summary>
        public const string MicrosoftExchange2013RoleRegistryKeyPath = @"SOFTWARE\Microsoft\ExchangeServer\v15\";


    }
}
