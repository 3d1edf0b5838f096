// Stand-in for System.DirectoryServices.AccountManagement: the current user from the LDIF directory (RENVILIA_DIRECTORY), else the local account.
using System.IO;
using System.Linq;
using System.Security.Principal;

namespace System.DirectoryServices.AccountManagement
{
    public sealed class UserPrincipal : IDisposable
    {
        public SecurityIdentifier Sid { get; private set; }

        public string DistinguishedName { get; private set; }

        public void Dispose()
        { }

        /// <summary>
        /// Reads the user from the LDIF file in RENVILIA_DIRECTORY, else from the process uid,
        /// where .NET queries the current user's domain or machine store.
        /// </summary>
        public static UserPrincipal Current
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("RENVILIA_DIRECTORY");
                var user = (File.Exists(path) ? File.ReadAllText(path).Replace("\r", "").Split(new[] { "\n\n" }, StringSplitOptions.None) : new string[0])
                    .Select(entry => entry.Trim('\n').Split('\n'))
                    .FirstOrDefault(lines => lines.Contains("sAMAccountName: " + Environment.UserName, StringComparer.OrdinalIgnoreCase));
                if (user == null)
                {
                    var uid = File.ReadAllLines("/proc/self/status").First(line => line.StartsWith("Uid:")).Split('\t')[1];
                    return new UserPrincipal { Sid = new SecurityIdentifier("S-1-22-1-" + uid) };
                }
                Func<string, string> value = name => user.First(line => line.StartsWith(name + ": ")).Substring(name.Length + 2);
                return new UserPrincipal { Sid = new SecurityIdentifier(value("objectSid")), DistinguishedName = value("dn") };
            }
        }
    }
}
