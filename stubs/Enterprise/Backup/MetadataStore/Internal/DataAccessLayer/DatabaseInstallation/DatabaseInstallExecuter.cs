// Stand-in for the maker's platform (Enterprise.Backup.MetadataStore.Internal.DataAccessLayer.DatabaseInstallation): runs installation scripts.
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
            executer.ExecuteNonQuery(_script);
        }
    }

    public sealed class TableTypesDefinitions
    {
        public string TableTypesCreationScript => "CREATE TYPE MetadataObjectIds AS TABLE (Id UNIQUEIDENTIFIER NOT NULL);";
    }
}
