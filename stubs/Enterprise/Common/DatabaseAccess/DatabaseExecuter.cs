// Stand-in for the maker's platform (Enterprise.Common.DatabaseAccess): the database executer.
using System;
using System.Data.SqlClient;
using Enterprise.Common.Logging;

namespace Enterprise.Common.DatabaseAccess
{
    public interface IDatabaseExecuter
    {
        void ChangeDatabase(string databaseName);

        void ExecuteNonQuery(string query);

        T ExecuteScalar<T>(string query, params SqlParameterData[] parameters);

        bool TableExists(string tableName);
    }

    public sealed class DatabaseExecuter : IDatabaseExecuter, IDisposable
    {
        private readonly SqlConnection _connection;
        private readonly IComponentLogger _logger;

        public DatabaseExecuter(SqlConnection connection, IComponentLogger logger)
        {
            _connection = connection;
            _logger = logger;
        }

        public void ChangeDatabase(string databaseName)
        {
            throw new NotImplementedException();
        }

        public void ExecuteNonQuery(string query)
        {
            throw new NotImplementedException();
        }

        public T ExecuteScalar<T>(string query, params SqlParameterData[] parameters)
        {
            throw new NotImplementedException();
        }

        public bool TableExists(string tableName)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }
    }
}
