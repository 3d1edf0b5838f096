using Microsoft.Win32;

namespace Common
{
    public sealed class ExchangeRolesProvider : IExchangeRolesProvider
    {
        private const string RolesRegistryPath = @"SOFTWARE\Microsoft\ExchangeServer\v15\";

        public bool IsEdgeTransportRoleExist => IsRoleConfigured("EdgeTransportRole");

        public bool IsHubTransportRoleExist => IsRoleConfigured("HubTransportRole");

        public bool IsMailboxRoleExist => IsRoleConfigured("MailboxRole");

        private static bool IsRoleConfigured(string role)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(RolesRegistryPath + role))
            {
                return key != null && !string.IsNullOrEmpty(key.GetValue("ConfiguredVersion") as string);
            }
        }
    }
}
