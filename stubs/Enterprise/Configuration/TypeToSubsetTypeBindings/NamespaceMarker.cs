// Stand-in for the maker's platform (Enterprise.Configuration.TypeToSubsetTypeBindings): imported only, so a marker keeps the namespace.
namespace Enterprise.Configuration.TypeToSubsetTypeBindings
{
    internal static class NamespaceMarker
    {
    }
}
