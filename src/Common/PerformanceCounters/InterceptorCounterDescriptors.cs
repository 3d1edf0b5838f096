using System;
using Enterprise.Common.PerformanceCounters;

namespace Common.PerformanceCounters
{
    public static class InterceptorCounterDescriptors
    {
        public static PerformanceCounterDescriptor MailboxAntivirus => throw new NotImplementedException();

        public static PerformanceCounterDescriptor TransportAntivirus => throw new NotImplementedException();

        public static PerformanceCounterDescriptor TransportAntispam => throw new NotImplementedException();
    }
}
