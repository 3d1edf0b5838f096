using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using Common.Helpers;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.DatabaseAccess;
using Enterprise.Installation.CustomActions;

namespace Installation.CustomActions
{
    internal sealed class SqlPermissionsChecker
    {
        private readonly IInstallerEnvironment _installerEnvironment;

        public SqlPermissionsChecker(IInstallerEnvironment installerEnvironment)
        {
            _installerEnvironment = installerEnvironment;
        }

        /// <summary>
        /// Returns an empty string when the account has the permissions it needs, and otherwise a
        /// localized message naming the missing one. Without Active Directory nothing is checked.
        /// </summary>
        public string CheckAccountForRenviliaMandatorySqlPermissions(IDatabaseExecuter executer, DatabaseHelper.DatabaseConfiguration databaseConfiguration)
        {
            if (!_installerEnvironment.ActiveDirectoryPartitionResolver.IsActiveDirectoryAvailable)
                return string.Empty;

            const string watchdogServiceGroupName = "Renvilia Watchdog Service";
            var groups = new[] { watchdogServiceGroupName };

            // While a group is not yet found in AD, only ALTER ANY LOGIN is required, and VIEW ANY
            // DEFINITION is not checked.
            if (groups.Any(groupName => !_installerEnvironment.DirectoryEntryFactory.GetGroupsFromAd(groupName).Any()))
            {
                //При первом применении задачи создается БД и группы в AD 
                //при этом в AD загружаются с задержкой и может быть 
                //ситуация, когда задача применилась на первой машине 
                //и начала применяться на второй машине до появления в AD группы.
                if (!SqlServerDatabaseUtilities.CheckPermission(executer, "alter any login"))
                {
                    return GetAccountShouldHaveAlterAnyLoginPermissionString(databaseConfiguration.SqlServerName);
                }
                return string.Empty;
            }

            if (!SqlServerDatabaseUtilities.CheckPermission(executer, "view any definition"))
            {
                return SqlHelper.GetAccountShouldHaveSpecifiedPermissionForObjectString(_installerEnvironment.ResourceProvider, "view any definition", databaseConfiguration.SqlServerName);
            }

           
            //Если учетки kes, nagent и watchdog добавлены в БД и замаплены на группы из AD, то sql-модуль регистрации KSC их не добавит (и не сможет добавить),
            //в таком случае не нужно иметь ALTER ANY LOGIN для успешного применения задачи
            if (SqlServerDatabaseUtilities.DatabaseExists(executer, databaseConfiguration.DatabaseName))
            {
                // This leaves the executer on the product database, for the login check below and
                // for the caller.
                executer.ChangeDatabase(databaseConfiguration.DatabaseName);
                if (AllGroupsAlreadyHaveUserInExistingDatabase(executer, groups))
                {
                    return string.Empty;
                }
            }

            //Если все указанные группы уже заведены как LOGIN в инстансе, то ALTER ANY LOGIN не требуется.
            if (!AllGroupsAlreadyHaveLogins(executer, groups) && !SqlServerDatabaseUtilities.CheckPermission(executer, "alter any login"))
            {
                return GetAccountShouldHaveAlterAnyLoginPermissionString(databaseConfiguration.SqlServerName);
            }

            return String.Empty;
        }

        private string GetAccountShouldHaveAlterAnyLoginPermissionString(string sqlServerName)
        {
            return SqlHelper.GetAccountShouldHaveSpecifiedPermissionForObjectString(_installerEnvironment.ResourceProvider, "alter any login", sqlServerName);
        }

        private bool AllGroupsAlreadyHaveUserInExistingDatabase(IDatabaseExecuter executer, string[] groups)
        {
            // An empty group list counts as all present.
            return groups.All(groupName => IsUserCreated(executer, groupName));
        }

        private bool IsUserCreated(IDatabaseExecuter executer, string groupName)
        {
            var groupsFromAd = _installerEnvironment.DirectoryEntryFactory.GetGroupsFromAd(groupName).ToArray();
            if (!groupsFromAd.Any())
                return false;

            const string query = "SELECT COUNT(*) FROM sys.database_principals where [sid] = @p_sid";

            // Single throws when AD returns more than one group with this name. Exactly one
            // principal must carry the SID.
            return executer.ExecuteScalar<int>(query, new SqlParameterData("@p_sid", ConvertSidToSqlFormat(groupsFromAd.Single().SecurityIdentifier))) == 1;
        }

        /// <summary>
        /// SQL Server keeps principal SIDs as varbinary in the binary form that GetBinaryForm
        /// writes.
        /// </summary>
        private byte[] ConvertSidToSqlFormat(SecurityIdentifier securityIdentifier)
        {
            var data = new byte[securityIdentifier.BinaryLength];
            securityIdentifier.GetBinaryForm(data, 0);
            return data;
        }

        private bool AllGroupsAlreadyHaveLogins(IDatabaseExecuter executer, IEnumerable<string> groups)
        {
            return groups.All(groupName => SqlServerLoginOperations.IsLoginExist(executer, GetFullyQualifiedGroupName(groupName)));
        }

        /// <summary>
        /// Builds a name such as CORP\Renvilia Watchdog Service, which is the form the login lookup
        /// uses.
        /// </summary>
        private string GetFullyQualifiedGroupName(string groupName)
        {
            var domain = ServiceAccountHelper.GetGroupDomain(groupName, _installerEnvironment.DirectoryEntryFactory);
            return domain + "\\" + groupName;
        }
    }
}
