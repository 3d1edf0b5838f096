namespace Installation.CustomActions.ExchangeHelpers
{
    /// <summary>
    /// Represents an environment that allows you to start and stop services
    /// </summary>
    public interface IServiceManager
    {
        /// <summary>
        /// Starts service.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops service.
        /// </summary>
        void Stop();
    }
}
