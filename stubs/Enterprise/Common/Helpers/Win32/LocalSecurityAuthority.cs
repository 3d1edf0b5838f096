// Stand-in for the maker's platform (Enterprise.Common.Helpers.Win32): the Local Security Authority (account rights, Kerberos ticket purges), recorded in the registry.
using Microsoft.Win32;

namespace Enterprise.Common.Helpers.Win32
{
    public static class LocalSecurityAuthority
    {
        public static void AddAccountRight(string accountName, string right) => Record(@"SECURITY\Policy\" + right, accountName);

        public static void PurgeKerberosTickets(string account) => Record(@"SECURITY\Kerberos\PurgedTickets", account);

        private static void Record(string keyName, string valueName)
            => RegistryValueElement.SetRegistryValues(Registry.LocalMachine, new[] { new RegistryValueElement(keyName, valueName, 1, RegistryValueKind.DWord) });
    }
}
