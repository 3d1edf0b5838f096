using System;

namespace Installation.CustomActions
{
    /// <summary>
    /// Indicates the target features for the transport agents registering action
    /// </summary>
    [Flags]
    public enum RenviliaFeatures
    {
        /// <summary>
        /// No features (console only)
        /// </summary>
        Console = 0,


        /// <summary>
        /// Antispam features
        /// </summary>
        Antispam = 1,

        /// <summary>
        /// Antivirus Transport features
        /// </summary>
        AntivirusTransport = 2,

        /// <summary>
        /// Antivirus Mailbox features
        /// </summary>
        AntivirusMailbox = 4,

        /// <summary>
        /// Featrues related to CAS frontend
        /// </summary>
        CasFrontend = 8,

        /// <summary>
        /// Data Loss Prevention features
        /// </summary>
        Dlp = 16

        // **** Please do not change the order of the enum items ****
        //      It will corrupt setting saved into the registry!
    }
}
