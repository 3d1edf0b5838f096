// Stand-in for the maker's platform (Enterprise.Common.Logging): event sources on Mono's event log (MONO_EVENTLOG_TYPE).
using System;
using System.Diagnostics;

namespace Enterprise.Common.Logging
{
    public static class EventLogCreator
    {
        public static bool TryCreateEventSource(string logName, string sourceName, string messageResourceSource)
        {
            try
            {
                if (!EventLog.SourceExists(sourceName))
                {
                    EventLog.CreateEventSource(sourceName, logName);
                }
                return EventLog.SourceExists(sourceName);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool EnsureEventLogConfigured(string logDisplayName, string copyrights, string sourceName) => EventLog.SourceExists(sourceName);
    }
}
