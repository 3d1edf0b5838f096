// Stand-in for the maker's platform (Enterprise.Installation.CustomActions): session logger and progress consumer.
using System;
using Enterprise.Common.Logging;
using Microsoft.Deployment.WindowsInstaller;

namespace Enterprise.Installation.CustomActions
{
    public interface IInstallerSessionLogger : IComponentLogger
    {
    }

    public interface IInstallationProgressConsumer
    {
        void ReportProgress(string text);
    }

    public sealed class InstallerServicesFactory : IDisposable
    {
        public IInstallerSessionLogger CreateLogger(Session session) => new SessionLogger(session);

        public IInstallationProgressConsumer CreateInstallationProgressConsumer<TProperties>(Session session, Actions.SessionManager sessionManager)
            where TProperties : CommonActionProperties => new SessionLogger(session);

        public void Dispose()
        { }

        private sealed class SessionLogger : IInstallerSessionLogger, IInstallationProgressConsumer
        {
            private readonly Session _session;

            public SessionLogger(Session session) => _session = session;

            public void WriteInformation(string message) => _session.Send(InstallMessage.Info, "Information: " + message);

            public void WriteWarning(string message) => _session.Send(InstallMessage.Info, "Warning: " + message);

            public void WriteError(string message) => _session.Send(InstallMessage.Info, "Error: " + message);

            public void WriteException(string message, Exception exception, bool isError)
                => _session.Send(InstallMessage.Info, (isError ? "Error: " : "Warning: ") + message + Environment.NewLine + exception);

            public void ReportProgress(string text) => _session.Send(InstallMessage.Info, "Progress: " + text);
        }
    }

    internal static class SessionMessageExtensions
    {
        public static MessageResult Send(this Session session, InstallMessage messageType, string text)
        {
            using (var record = new Record(1))
            {
                record.FormatString = "[1]";
                record[1] = text;
                return session.Message(messageType, record);
            }
        }
    }

    internal static class ComponentLoggerSeverityExtensions
    {
        public static void Write(this IComponentLogger logger, string message, EventSeverity severity)
            => (severity == EventSeverity.Error ? (Action<string>)logger.WriteError : logger.WriteInformation)(message);
    }
}
