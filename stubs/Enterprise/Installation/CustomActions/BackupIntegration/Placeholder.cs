// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.BackupIntegration): imported, nothing used from it.
namespace Enterprise.Installation.CustomActions.BackupIntegration
{
    internal static class Placeholder
    {
    }
}
