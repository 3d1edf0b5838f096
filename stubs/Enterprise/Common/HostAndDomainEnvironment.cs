// Stand-in for the maker's platform (Enterprise.Common): the machine's and the user's names.
using System;
using System.Net;
using System.Net.Sockets;

namespace Enterprise.Common
{
    public static class HostAndDomainEnvironment
    {
        public static string FullMachineName
        {
            get
            {
                try
                {
                    return Dns.GetHostEntry(Dns.GetHostName()).HostName;
                }
                catch (SocketException)
                {
                    return Environment.MachineName;
                }
            }
        }
    }

    public static class UserLoginExtractor
    {
        public static string GetCurrentWindowsIdentityLogin() => Environment.UserDomainName + "\\" + Environment.UserName;
    }

    public class DirectoryEntryFactory
    {
    }

    public static class StringExtensions
    {
        public static bool IsNotBlank(this string value) => !string.IsNullOrWhiteSpace(value);
    }
}
