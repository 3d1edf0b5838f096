/*
 * Builds a resource provider for a culture from two sources: the product strings and the
 * enterprise strings. Each call makes a new aggregator over the two shared resource managers, then
 * asks it for that culture's provider.
 */
using System.Globalization;
using Enterprise.Common.Localizing;

namespace Resources.Strings
{
    public sealed class StringResourcesProviderFactory : IResourceProviderFactory
    {
        public IResourceProvider CreateResourceProvider(CultureInfo culture)
        {
            var factory = new ResourceProviderFactoryAggregator(
                new ResourceManagerResourceProviderFactory(ProductStrings.ResourceManager),
                new ResourceManagerResourceProviderFactory(Enterprise.Resources.Strings.EnterpriseStrings.ResourceManager));
            return factory.CreateResourceProvider(culture);
        }
    }
}
