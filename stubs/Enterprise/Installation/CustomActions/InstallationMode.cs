// Stand-in for the maker's platform (Enterprise.Installation.CustomActions): installation modes.
namespace Enterprise.Installation.CustomActions
{
    public enum InstallationMode
    {
        Install,
        New = Install,
        Upgrade,
        Repair,
        Modify,
        Uninstall,
        ForceUninstall,
        Patching,
        DoNotTouch
    }
}
