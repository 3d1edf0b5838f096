/*
 * Adds one descriptor per value of the verdict enum, keyed by that value and named "Objects " plus
 * the value. For example, AntivirusVerdict.Infected gives "Objects Infected". A struct that is not
 * an enum makes Enum.GetValues throw on construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Enterprise.Common.PerformanceCounters;

namespace BusinessRules.Scanning
{
    public class ProductFeaturePerformanceCounterSetWithVerdicts<TVerdict> : ProductFeaturePerformanceCounterSet
        where TVerdict : struct
    {
        public IDictionary<TVerdict, PerformanceCounterDescriptor> VerdictCounters { get; } = Enum.GetValues(typeof(TVerdict)).Cast<TVerdict>()
            .ToDictionary(verdict => verdict, verdict => new PerformanceCounterDescriptor("Objects " + verdict));
    }
}
