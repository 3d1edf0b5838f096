// Stand-in for the maker's platform (Enterprise.Common.Logging): component loggers.
using System;

namespace Enterprise.Common.Logging
{
    public enum EventSeverity
    {
        VerboseDebugging,
        Debug,
        Info,
        Error
    }

    public interface IComponentLogger
    {
        void WriteInformation(string message);

        void WriteWarning(string message);

        void WriteError(string message);

        void WriteException(string message, Exception exception, bool isError);
    }

    public class ComponentLoggerUntypedWrapper<TEventType> : IComponentLogger
    {
        private readonly IComponentLogger _logger;

        public ComponentLoggerUntypedWrapper(IComponentLogger logger, EventSeverity severity) => _logger = logger;

        public void WriteInformation(string message) => _logger.WriteInformation(message);

        public void WriteWarning(string message) => _logger.WriteWarning(message);

        public void WriteError(string message) => _logger.WriteError(message);

        public void WriteException(string message, Exception exception, bool isError) => _logger.WriteException(message, exception, isError);
    }
}
