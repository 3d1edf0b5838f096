using System;
using Enterprise.Common.PerformanceCounters;

namespace BusinessRules.Scanning
{
    public class ProductFeaturePerformanceCounterSet
    {
        public PerformanceCounterDescriptor TotalScanned => throw new NotImplementedException();

        public PerformanceCounterDescriptor ScansPerSecond => throw new NotImplementedException();

        public PerformanceCounterDescriptor TimedOutScans => throw new NotImplementedException();

        public PerformanceCounterDescriptor AverageScanningTime => throw new NotImplementedException();

        public PerformanceCounterDescriptor ActiveScanningThreads => throw new NotImplementedException();
    }
}
