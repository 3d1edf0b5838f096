using System;

namespace Installation.CustomActions
{
    /// <summary>
    /// Installation feature
    /// </summary>
    [Flags]
    public enum Feature
    {
        /// <summary>
        /// Antispam component.
        /// </summary>
        Antispam = 1,

        /// <summary>
        /// Antivirus VSAPI component.
        /// </summary>
        AvVsapi = 2,

        /// <summary>
        /// Antivirus transport component.
        /// </summary>
        Antivirus = 4,

        /// <summary>
        /// Data Loss Prevention.
        /// </summary>
        Dlp = 8
    }
}
