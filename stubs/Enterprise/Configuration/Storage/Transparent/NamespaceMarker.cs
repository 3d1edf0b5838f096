// Stand-in for the maker's platform (Enterprise.Configuration.Storage.Transparent): imported only, so a marker keeps the namespace.
namespace Enterprise.Configuration.Storage.Transparent
{
    internal static class NamespaceMarker
    {
    }
}
