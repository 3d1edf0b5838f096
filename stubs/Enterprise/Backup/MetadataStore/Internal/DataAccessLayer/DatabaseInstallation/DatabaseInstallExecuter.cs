// Stand-in for the maker's platform (Enterprise.Backup.MetadataStore.Internal.DataAccessLayer.DatabaseInstallation): runs installation scripts.
using System;
using Enterprise.Common.DatabaseAccess;

namespace Enterprise.Backup.MetadataStore.Internal.DataAccessLayer.DatabaseInstallation
{
    public sealed class DatabaseInstallExecuter
    {
        private readonly string _script;

        public DatabaseInstallExecuter(string script)
        {
            _script = script;
        }

        public void Install(IDatabaseExecuter executer)
        {
            throw new NotImplementedException();
        }
    }

    public sealed class TableTypesDefinitions
    {
        public string TableTypesCreationScript
        {
            get { throw new NotImplementedException(); }
        }
    }
}
