/*
 * Empty static class that only gives this namespace a declared type.
 */
namespace Common.DatabaseAccess
{
    internal static class NamespaceMarker
    {
    }
}
