// Stand-in for the maker's platform (Enterprise.Common.Logging): Windows event log registration.
using System;

namespace Enterprise.Common.Logging
{
    public static class EventLogCreator
    {
        public static bool TryCreateEventSource(string logName, string sourceName, string messageResourceSource)
        {
            throw new NotImplementedException();
        }

        public static bool EnsureEventLogConfigured(string logDisplayName, string copyrights, string sourceName)
        {
            throw new NotImplementedException();
        }
    }
}
