// Stand-in for the maker's platform (Enterprise.Statistics.DataAccessLayer): creates the statistics tables.
using System.Collections.Generic;
using System.Linq;
using Enterprise.Common.DatabaseAccess;
using Enterprise.Statistics.Core;

namespace Enterprise.Statistics.DataAccessLayer
{
    public interface IStatisticsTablesCreator
    {
        void CreateIfMissing(IDatabaseExecuter executer);
    }

    public sealed class StatisticsTablesCreator : IStatisticsTablesCreator
    {
        private readonly IEnumerable<StatisticsSchema> _schemas;

        public StatisticsTablesCreator(IEnumerable<StatisticsSchema> schemas)
        {
            _schemas = schemas;
        }

        public void CreateIfMissing(IDatabaseExecuter executer)
        {
            foreach (var schema in _schemas.Where(schema => !executer.TableExists(schema.TableName)))
            {
                executer.ExecuteNonQuery("CREATE TABLE " + schema.TableName + " (Time DATETIME NOT NULL" + string.Concat(schema.Counters.Select(counter => ", " + counter + " BIGINT NOT NULL")) + ");");
            }
        }
    }
}
