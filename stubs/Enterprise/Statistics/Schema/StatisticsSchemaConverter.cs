// Stand-in for the maker's platform (Enterprise.Statistics.Schema): converts schema descriptions into statistics schemas.
using Enterprise.Statistics.Core;

namespace Enterprise.Statistics.Schema
{
    public sealed class StatisticsSchemaConverter
    {
        public StatisticsSchema Convert(string name, params string[] counters)
        {
            return new StatisticsSchema("Statistics" + name, counters);
        }
    }
}
