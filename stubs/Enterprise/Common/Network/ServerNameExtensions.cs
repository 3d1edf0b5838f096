// Stand-in for the maker's platform (Enterprise.Common.Network): host names inside SQL Server names, local aliases.
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Enterprise.Common.Network
{
    public static class ServerNameExtensions
    {
        private static readonly string[] LocalAliases = { ".", "(local)", "localhost", "127.0.0.1" };

        // [protocol:][\\]server[\instance][,port]
        public static bool TryGetServerNameFromSqlServerName(this string sqlServerName, out string serverName)
        {
            serverName = Regex.Match(sqlServerName ?? "", @"^\s*(?:(?:tcp|np|lpc|admin):)?\\*([^\\,]*)", RegexOptions.IgnoreCase).Groups[1].Value.Trim();
            return serverName.Length > 0;
        }

        public static bool IsLocalServerNameAlias(this string computerName) => LocalAliases.Contains(computerName, StringComparer.OrdinalIgnoreCase);
    }
}
