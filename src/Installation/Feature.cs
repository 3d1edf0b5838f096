namespace Installation.CustomActions
{
    /// <summary>
    /// Installation feature
    /// </summary>
    public enum Feature
    {
        /// <summary>
        /// Antispam component.
        /// </summary>
        Antispam,

        /// <summary>
        /// Antivirus VSAPI component.
        /// </summary>
        AvVsapi,

        /// <summary>
        /// Antivirus transport component.
        /// </summary>
        Antivirus,

        /// <summary>
        /// Data Loss Prevention.
        /// </summary>
        Dlp
    }
}
