// Stand-in for the maker's platform (Enterprise.Common.Network): host names inside SQL Server names, local aliases.
using System;
using System.Linq;

namespace Enterprise.Common.Network
{
    public static class ServerNameExtensions
    {
        private static readonly string[] ProtocolPrefixes = { "tcp:", "np:", "lpc:", "admin:" };

        private static readonly string[] LocalAliases = { ".", "(local)", "localhost", "127.0.0.1" };

        public static bool TryGetServerNameFromSqlServerName(this string sqlServerName, out string serverName)
        {
            serverName = null;
            if (string.IsNullOrWhiteSpace(sqlServerName))
            {
                return false;
            }

            var name = sqlServerName.Trim();
            var prefix = ProtocolPrefixes.FirstOrDefault(p => name.StartsWith(p, StringComparison.OrdinalIgnoreCase));
            if (prefix != null)
            {
                name = name.Substring(prefix.Length);
            }

            name = name.TrimStart('\\');
            var end = name.IndexOfAny(new[] { '\\', ',' });
            if (end >= 0)
            {
                name = name.Substring(0, end);
            }

            name = name.Trim();
            if (name.Length == 0)
            {
                return false;
            }

            serverName = name;
            return true;
        }

        public static bool IsLocalServerNameAlias(this string computerName)
        {
            return LocalAliases.Contains(computerName, StringComparer.OrdinalIgnoreCase)
                || StringComparer.OrdinalIgnoreCase.Equals(computerName, Environment.MachineName)
                || StringComparer.OrdinalIgnoreCase.Equals(computerName, HostAndDomainEnvironment.FullMachineName);
        }
    }
}
