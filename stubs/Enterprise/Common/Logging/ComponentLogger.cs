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
        public ComponentLoggerUntypedWrapper(IComponentLogger logger, EventSeverity severity)
        {
            Logger = logger;
            Severity = severity;
        }

        public IComponentLogger Logger { get; }

        public EventSeverity Severity { get; }

        public void WriteInformation(string message)
        {
            Logger.WriteInformation(message);
        }

        public void WriteWarning(string message)
        {
            Logger.WriteWarning(message);
        }

        public void WriteError(string message)
        {
            Logger.WriteError(message);
        }

        public void WriteException(string message, Exception exception, bool isError)
        {
            Logger.WriteException(message, exception, isError);
        }
    }
}
