/*
 * Provides one shared instance holding the common scanning counters plus one verdict counter for
 * each AntispamVerdict value.
 */
using BusinessRules.Scanning;
using Exchange.Scanning.Antispam.Interfaces;

namespace BusinessRules.Antispam
{
    public sealed class AntispamPerformanceCounterSet : ProductFeaturePerformanceCounterSetWithVerdicts<AntispamVerdict>
    {
        public static AntispamPerformanceCounterSet Instance { get; } = new AntispamPerformanceCounterSet();
    }
}
