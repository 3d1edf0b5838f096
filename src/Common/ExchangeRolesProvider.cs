/*
 * Detects configured Exchange roles from the local machine registry. A role counts only when its
 * key exists and holds a non-empty string ConfiguredVersion.
 */
using Microsoft.Win32;

namespace Common
{
    public sealed class ExchangeRolesProvider : IExchangeRolesProvider
    {
        public bool IsEdgeTransportRoleExist => IsRoleConfigured("EdgeTransportRole");

        public bool IsHubTransportRoleExist => IsRoleConfigured("HubTransportRole");

        public bool IsMailboxRoleExist => IsRoleConfigured("MailboxRole");

        private static bool IsRoleConfigured(string role)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ExchangeServer\v15\" + role))
            {
                // A value stored as a non-string type reads as absent, because the as cast yields
                // null.
                return key != null && !string.IsNullOrEmpty(key.GetValue("ConfiguredVersion") as string);
            }
        }
    }
}
