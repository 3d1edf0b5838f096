namespace Installation.CustomActions
{
    /// <summary>
    /// Contains transport agent related information
    /// </summary>
    public static class TransportAgentInformation
    {
        /// <summary>
        /// Antivirus agent factory class  
        /// </summary>
        public const string AntivirusAgentFactoryTypeName = @"Transport.AgentFactories.RoutingAntivirusFilterFactory";

        /// <summary>
        /// Antispam SMTP agent factory class  
        /// </summary>
        public const string AntispamSmtpAgentFactoryTypeName = @"Transport.AgentFactories.SmtpAntispamFilterFactory";

        /// <summary>
        /// Antispam Routing agent factory class  
        /// </summary>
        public const string AntispamRoutingAgentFactoryTypeName = @"Transport.AgentFactories.RoutingAntispamFilterFactory";

        /// <summary>
        /// Holds agent assembly name.
        /// </summary>
        public const string AgentAssemblyName = @"Renvilia.ExchangeIntegration.Transport.dll";

        /// <summary>
        /// DLP agent factory class  
        /// </summary>
        public const string DlpRoutingAgentFactoryTypeName = @"Transport.AgentFactories.RoutingDlpFilterFactory";

        /// <summary>
        /// Unlike the other factory names, this type lives under Transport.FrontendAgent rather
        /// than Transport.AgentFactories. These values are full type names passed as strings, so
        /// renaming or moving a factory class needs the matching constant changed too.
        /// </summary>
        public const string FrontendCasAgentFactoryTypeName = @"Transport.FrontendAgent.FrontendAgentFactory";
    }
}
