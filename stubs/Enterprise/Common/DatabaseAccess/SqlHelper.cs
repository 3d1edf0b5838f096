// Stand-in for the maker's platform (Enterprise.Common.DatabaseAccess): SQL Server helpers; a server is a folder under RENVILIA_SQL_ROOT.
using System;
using System.Data.SqlClient;
using System.IO;
using Enterprise.Common.Localizing;

namespace Enterprise.Common.DatabaseAccess
{
    public static class SqlHelper
    {
        public static SqlConnection CreateSqlConnection(string serverName, string additionalParameters, Credentials credentials, IResourceProvider resourceProvider, string failoverPartner, string databaseName)
        {
            if (GetServerFolder(serverName) == null)
            {
                throw new HumanReadableException(string.Format("Cannot connect to SQL server '{0}'.", serverName));
            }
            return new SqlConnection(new SqlConnectionStringBuilder { DataSource = serverName, InitialCatalog = databaseName ?? "", IntegratedSecurity = true }.ConnectionString);
        }

        public static string GetAccountShouldHaveSpecifiedPermissionForObjectString(IResourceProvider resourceProvider, string permission, string objectName)
            => string.Format(resourceProvider.Culture, resourceProvider.GetString("Installation_AccountShouldHaveSpecifiedPermissionForObject"), permission, objectName);

        internal static string GetServerFolder(string serverName)
        {
            var root = Environment.GetEnvironmentVariable("RENVILIA_SQL_ROOT");
            var folder = string.IsNullOrEmpty(root) || string.IsNullOrEmpty(serverName) ? null : Path.Combine(root, serverName.Replace('\\', '/'));
            return Directory.Exists(folder) ? folder : null;
        }
    }

    public static class SqlServerDatabaseUtilities
    {
        public static bool CheckPermission(IDatabaseExecuter executer, string permission)
            => executer.ExecuteScalar<int>("SELECT HAS_PERMS_BY_NAME(NULL, NULL, @permission)", new SqlParameterData("@permission", permission)) == 1;

        public static bool DatabaseExists(IDatabaseExecuter executer, string databaseName)
            => executer.ExecuteScalar<int>("SELECT COUNT(*) FROM sys.databases WHERE name = @name", new SqlParameterData("@name", databaseName)) > 0;
    }

    public static class SqlServerLoginOperations
    {
        public static bool IsLoginExist(IDatabaseExecuter executer, string loginName)
            => executer.ExecuteScalar<int>("SELECT COUNT(*) FROM sys.server_principals WHERE name = @name", new SqlParameterData("@name", loginName)) > 0;
    }
}
