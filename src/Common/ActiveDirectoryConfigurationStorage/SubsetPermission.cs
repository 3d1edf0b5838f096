/*
 * Pairs a SID with the directory access it is granted; ToString writes them as "<sid>:<access>".
 */
using System.Security.Principal;
using Enterprise.Common.ActiveDirectory;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class SubsetPermission
    {
        public SubsetPermission(SecurityIdentifier sid, ActiveDirectoryAccess access)
        {
            Sid = sid;
            Access = access;
        }

        public SecurityIdentifier Sid { get; }

        public ActiveDirectoryAccess Access { get; }

        public override string ToString() => Sid + ":" + Access;
    }
}
