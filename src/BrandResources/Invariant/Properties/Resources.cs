/*
 * Creates one ResourceManager for the named resource base in this class's assembly on the first
 * read, then returns the same instance.
 */
using System.Resources;

namespace BrandResources.Invariant.Properties
{
    public class Resources
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager
            => _resourceManager ?? (_resourceManager = new ResourceManager("Installation.CustomActions.BrandResources.Invariant.Properties.Resources", typeof(Resources).Assembly));
    }
}
