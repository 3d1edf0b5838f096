// Stand-in for the maker's platform (Enterprise.Statistics.Core): a statistics schema (a table of counters by time).
using System.Collections.Generic;

namespace Enterprise.Statistics.Core
{
    public sealed class StatisticsSchema
    {
        public StatisticsSchema(string tableName, IEnumerable<string> counters)
        {
            TableName = tableName;
            Counters = counters;
        }

        public string TableName { get; }

        public IEnumerable<string> Counters { get; }
    }
}
