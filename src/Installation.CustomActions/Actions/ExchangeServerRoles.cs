using System;

namespace Installation.CustomActions.Actions
{
    /// <summary>        
    /// Exchange server roles        
    /// </summary>        
    [Flags]
    public enum ExchangeServerRoles
    {
        /// <summary>
        /// No relevant roles
        /// </summary>
        NoRelevantRoles = 0,

        /// <summary> 
        /// E2K/E2K7 HUB Transport role features
        /// </summary>
        HubTransportRole = 1,

        /// <summary> 
        /// E2K/E2K7 EDGE Transport role features
        /// </summary>
        EdgeTransportRole = 2,

        /// <summary>
        /// E2K3/E2K7/E2K10 MAILBOX role features
        /// </summary>
        MailboxRole = 4,

        /// <summary>
        /// Front End Transport role features
        /// </summary>
        FrontendTransportRole = 8

        // **** Please do not change the order of the enum items ****
        //      It will corrupt some installation settings!
    }
}
