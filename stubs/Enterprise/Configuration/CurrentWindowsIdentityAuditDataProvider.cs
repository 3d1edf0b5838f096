// Stand-in for the maker's platform (Enterprise.Configuration): audit data of the current Windows identity.
namespace Enterprise.Configuration
{
    public sealed class CurrentWindowsIdentityAuditDataProvider
    {
        private readonly ISubsetTypeManager _subsetTypeManager;

        public CurrentWindowsIdentityAuditDataProvider(ISubsetTypeManager subsetTypeManager) => _subsetTypeManager = subsetTypeManager;
    }
}
