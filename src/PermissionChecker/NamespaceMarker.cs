/*
 * Declares an empty internal static class in the PermissionChecker namespace.
 */
namespace PermissionChecker
{
    internal static class NamespaceMarker
    {
    }
}
