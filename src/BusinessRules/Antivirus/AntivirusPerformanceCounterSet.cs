/*
 * Provides one shared instance holding the common scanning counters plus one counter for each
 * AntivirusVerdict value.
 */
using BusinessRules.Scanning;

namespace BusinessRules.Antivirus
{
    public sealed class AntivirusPerformanceCounterSet : ProductFeaturePerformanceCounterSetWithVerdicts<AntivirusVerdict>
    {
        public static AntivirusPerformanceCounterSet Instance { get; } = new AntivirusPerformanceCounterSet();
    }
}
