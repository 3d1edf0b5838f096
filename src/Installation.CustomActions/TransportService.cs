namespace Installation.CustomActions
{
    /// <summary>
    /// Represents the Exchange transport service
    /// </summary>
    public enum TransportService
    {
        /// <summary>
        /// Frontend transport service
        /// </summary>
        Frontend
    }
}
