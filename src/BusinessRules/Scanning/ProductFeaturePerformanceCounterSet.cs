/*
 * Describes the five performance counters that every scanning feature set shares: total objects
 * scanned, scan rate, timed-out scans, average scan time and active scanning threads. Each
 * instance builds its own descriptors when it is constructed, and only the display names are fixed
 * here.
 */
using Enterprise.Common.PerformanceCounters;

namespace BusinessRules.Scanning
{
    public class ProductFeaturePerformanceCounterSet
    {
        public PerformanceCounterDescriptor TotalScanned { get; } = new PerformanceCounterDescriptor("Objects scanned");

        public PerformanceCounterDescriptor ScansPerSecond { get; } = new PerformanceCounterDescriptor("Objects scanned per second");

        public PerformanceCounterDescriptor TimedOutScans { get; } = new PerformanceCounterDescriptor("Scans timed out");

        public PerformanceCounterDescriptor AverageScanningTime { get; } = new PerformanceCounterDescriptor("Average scan time");

        public PerformanceCounterDescriptor ActiveScanningThreads { get; } = new PerformanceCounterDescriptor("Active scanning threads");
    }
}
