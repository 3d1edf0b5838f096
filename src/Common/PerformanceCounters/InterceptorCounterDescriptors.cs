/*
 * Static performance counter descriptors for interception timing. TransportAntispam returns the
 * very TransportAntivirus instance, so both names refer to one descriptor.
 */
using Enterprise.Common.PerformanceCounters;

namespace Common.PerformanceCounters
{
    public static class InterceptorCounterDescriptors
    {
        public static PerformanceCounterDescriptor MailboxAntivirus { get; } = new PerformanceCounterDescriptor("Average VSAPI interception time");

        public static PerformanceCounterDescriptor TransportAntivirus { get; } = new PerformanceCounterDescriptor("Average transport interception time");

        public static PerformanceCounterDescriptor TransportAntispam { get; } = TransportAntivirus;
    }
}
