/*
 * An internal static class with no members and no behavior.
 */
namespace Configuration.Subsets.DeploymentInformation
{
    internal static class NamespaceMarker
    {
    }
}
