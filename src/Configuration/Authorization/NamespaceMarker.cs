/*
 * An internal static class with no members and no behavior.
 */
namespace Configuration.Authorization
{
    internal static class NamespaceMarker
    {
    }
}
