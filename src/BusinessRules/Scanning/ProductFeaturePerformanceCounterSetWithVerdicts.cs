using System;
using System.Collections.Generic;
using Enterprise.Common.PerformanceCounters;

namespace BusinessRules.Scanning
{
    public class ProductFeaturePerformanceCounterSetWithVerdicts<TVerdict> : ProductFeaturePerformanceCounterSet
        where TVerdict : struct
    {
        public IDictionary<TVerdict, PerformanceCounterDescriptor> VerdictCounters => throw new NotImplementedException();
    }
}
