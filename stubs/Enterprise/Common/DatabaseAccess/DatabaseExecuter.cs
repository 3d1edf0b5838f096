// Stand-in for the maker's platform (Enterprise.Common.DatabaseAccess): the database executer on SQLite (database = <server folder>/<name>.sqlite, sys catalog = sys.sqlite).
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using Enterprise.Common.Logging;
using Mono.Data.Sqlite;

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
        private const string Catalog = @"CREATE TABLE IF NOT EXISTS sys.databases (name TEXT COLLATE NOCASE);
CREATE TABLE IF NOT EXISTS sys.server_principals (name TEXT COLLATE NOCASE, sid BLOB);
CREATE TABLE IF NOT EXISTS sys.server_permissions (login TEXT COLLATE NOCASE, permission_name TEXT COLLATE NOCASE);
CREATE TABLE IF NOT EXISTS sys.database_principals (db TEXT COLLATE NOCASE, name TEXT COLLATE NOCASE, sid BLOB);";

        private readonly SqlConnectionStringBuilder _settings;
        private readonly IComponentLogger _logger;
        private SqliteConnection _connection;
        private string _database;

        /// <summary>
        /// Only the connection string is read; the SqlConnection itself is never opened against a
        /// SQL Server.
        /// </summary>
        public DatabaseExecuter(SqlConnection connection, IComponentLogger logger)
        {
            _settings = new SqlConnectionStringBuilder(connection.ConnectionString);
            _logger = logger;
        }

        public void ChangeDatabase(string databaseName)
        {
            if (!SqlServerDatabaseUtilities.DatabaseExists(this, databaseName))
            {
                throw new HumanReadableException(string.Format("Cannot open database '{0}' on SQL server '{1}'.", databaseName, _settings.DataSource));
            }
            Open(databaseName);
        }

        public void ExecuteNonQuery(string query)
        {
            using (var command = CreateCommand(query))
            {
                command.ExecuteNonQuery();
            }
        }

        public T ExecuteScalar<T>(string query, params SqlParameterData[] parameters)
        {
            using (var command = CreateCommand(query, parameters))
            {
                return (T)Convert.ChangeType(command.ExecuteScalar(), typeof(T));
            }
        }

        public bool TableExists(string tableName)
            => ExecuteScalar<int>("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @name", new SqlParameterData("@name", tableName)) > 0;

        public void Dispose() => _connection?.Dispose();

        private SqliteCommand CreateCommand(string query, params SqlParameterData[] parameters)
        {
            if (_connection == null)
            {
                Open(null);
                if (_settings.InitialCatalog.Length > 0)
                {
                    ChangeDatabase(_settings.InitialCatalog);
                }
            }
            var command = new SqliteCommand(Translate(query), _connection);
            foreach (var parameter in parameters)
            {
                command.Parameters.AddWithValue(parameter.Name, parameter.Value);
            }
            return command;
        }

        private void Open(string database)
        {
            var folder = SqlHelper.GetServerFolder(_settings.DataSource);
            Dispose();
            _database = database;
            // With no database named, an in-memory SQLite database with sys attached is used,
            // where SQL Server would connect to the login's default database.
            _connection = new SqliteConnection("Data Source=" + (database == null ? ":memory:" : Path.Combine(folder, database + ".sqlite")));
            _connection.Open();
            ExecuteNonQuery("ATTACH DATABASE '" + Path.Combine(folder, "sys.sqlite") + "' AS sys; " + Catalog);
        }

        private string Translate(string query)
        {
            // CREATE DATABASE only records the name in sys.databases. The SQLite file appears when
            // Open first connects to it, with none of the files or options SQL Server sets up.
            query = Regex.Replace(query, @"CREATE DATABASE \[?([^\];]+)\]?", "INSERT INTO sys.databases (name) VALUES ('$1')");
            query = Regex.Replace(query, @"CREATE TYPE (\w+) AS TABLE", "CREATE TABLE $1");
            query = Regex.Replace(query, @"IF NOT EXISTS\s*\([^()]*\)\s*CREATE (\w+)", "CREATE $1 IF NOT EXISTS");
            // A permission counts only if a row names it for the current login. SQL Server also
            // grants it through server roles and implying permissions such as CONTROL SERVER.
            query = Regex.Replace(query, @"HAS_PERMS_BY_NAME\(NULL, NULL, (@\w+)\)", "EXISTS (SELECT * FROM sys.server_permissions WHERE login = '" + UserLoginExtractor.GetCurrentWindowsIdentityLogin() + "' AND permission_name = $1)");
            return query.Replace("FROM sys.database_principals", "FROM (SELECT * FROM sys.database_principals WHERE db = '" + _database + "')");
        }
    }
}
