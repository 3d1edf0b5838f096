// Stand-in for the maker's platform (Enterprise.Common): credentials (logon checks the directory's user entry) and the cryptography codec.
using System.Linq;
using System.Net;
using Enterprise.Common.ActiveDirectory;

namespace Enterprise.Common
{
    public sealed class Credentials
    {
        private Credentials(NetworkCredential networkCredential) => NetworkCredential = networkCredential;

        public NetworkCredential NetworkCredential { get; }

        public static Credentials CreateActiveDirectoryAccessCredentials(NetworkCredential credential) => new Credentials(credential);

        public static Credentials CreateEmptyCredentials() => new Credentials(null);

        public bool LogOn(IDirectoryEntryFactory directoryEntryFactory)
        {
            const string rootDsePath = "LDAP://RootDSE";
            if (!directoryEntryFactory.DoesDirectoryEntryExist(rootDsePath))
            {
                return false;
            }
            using (var rootDse = directoryEntryFactory.CreateDirectoryEntry(rootDsePath))
            {
                var domain = rootDse.Properties["defaultNamingContext"].Values.Single().GetString();
                return ActiveDirectoryHelper.FindByPath(directoryEntryFactory, domain.ToLdapPath(), "(sAMAccountName=" + NetworkCredential.UserName + ")", new[] { "userPassword" })
                    .Items.Any(item => item.ContainsKey("userPassword") && item["userPassword"][0].GetString() == NetworkCredential.Password);
            }
        }
    }

    public interface ICryptographyCodec
    {
        string Encode(string data);

        string Decode(string data);
    }

    public sealed class TransparentCryptographyCodec : ICryptographyCodec
    {
        public string Encode(string data) => data;

        public string Decode(string data) => data;
    }
}
