// Stand-in for the maker's platform (Enterprise.Installation.CustomActions): the service account chosen in the installer.
using System.Linq;
using System.Net;
using System.Security.Principal;
using Enterprise.Common.ActiveDirectory;

namespace Enterprise.Installation.CustomActions
{
    public enum ServiceAccountType
    {
        NetworkService,
        Custom
    }

    public class ServiceAccount
    {
        public ServiceAccountType AccountType { get; set; }

        public string Domain { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string GetSamCompatibleName() => AccountType == ServiceAccountType.NetworkService ? @"NT AUTHORITY\NETWORK SERVICE" : Domain + "\\" + UserName;

        public NetworkCredential GetNetworkCredential() => AccountType == ServiceAccountType.NetworkService
            ? CredentialCache.DefaultNetworkCredentials
            : new NetworkCredential(UserName, Password, Domain);

        public IdentityReference GetSid(IDirectoryEntryFactory directoryEntryFactory)
        {
            if (AccountType == ServiceAccountType.NetworkService)
            {
                return new SecurityIdentifier("S-1-5-20");
            }
            using (var rootDse = directoryEntryFactory.CreateDirectoryEntry("LDAP://RootDSE"))
            {
                var domain = rootDse.Properties["defaultNamingContext"].Values.Single().GetString();
                var user = ActiveDirectoryHelper.FindByPath(directoryEntryFactory, domain.ToLdapPath(), "(sAMAccountName=" + UserName + ")", new[] { "objectSid" }).Items.Single();
                return new SecurityIdentifier(user["objectSid"].Single().GetString());
            }
        }

        public override string ToString() => GetSamCompatibleName();
    }
}
