/*
 * Creates one ResourceManager for the named string table in this assembly on first access, then
 * reuses the cached instance.
 */
using System.Resources;

namespace Resources.Strings
{
    public static class ProductStrings
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager
            => _resourceManager ?? (_resourceManager = new ResourceManager("Installation.CustomActions.Resources.Strings.Strings", typeof(ProductStrings).Assembly));
    }
}
