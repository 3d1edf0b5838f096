using System;
using System.Collections.Generic;
using Common.ActiveDirectoryConfigurationStorage;
using Enterprise.Common.ActiveDirectory;

namespace Common.ActiveDirectory
{
    public sealed class DirectoryEntryUserAccessSetter
    {
        public void SetDirectoryEntryPermissions(IDirectoryEntry directoryEntry, IEnumerable<SubsetPermission> permissions) => throw new NotImplementedException();
    }
}
