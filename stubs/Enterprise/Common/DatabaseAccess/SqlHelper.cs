// Stand-in for the maker's platform (Enterprise.Common.DatabaseAccess): SQL Server helpers.
using System;
using System.Data.SqlClient;
using Enterprise.Common.Localizing;

namespace Enterprise.Common.DatabaseAccess
{
    public static class SqlHelper
    {
        public static SqlConnection CreateSqlConnection(string serverName, string additionalParameters, Credentials credentials, IResourceProvider resourceProvider, string failoverPartner, string databaseName)
        {
            throw new NotImplementedException();
        }

        public static string GetAccountShouldHaveSpecifiedPermissionForObjectString(IResourceProvider resourceProvider, string permission, string objectName)
        {
            throw new NotImplementedException();
        }
    }

    public static class SqlServerDatabaseUtilities
    {
        public static bool CheckPermission(IDatabaseExecuter executer, string permission)
        {
            throw new NotImplementedException();
        }

        public static bool DatabaseExists(IDatabaseExecuter executer, string databaseName)
        {
            throw new NotImplementedException();
        }
    }

    public static class SqlServerLoginOperations
    {
        public static bool IsLoginExist(IDatabaseExecuter executer, string loginName)
        {
            throw new NotImplementedException();
        }
    }
}
