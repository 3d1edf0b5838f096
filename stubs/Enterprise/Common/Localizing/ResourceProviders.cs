// Stand-in for the maker's platform (Enterprise.Common.Localizing): resource providers over ResourceManagers.
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Enterprise.Common.Localizing
{
    public interface IResourceProvider
    {
        CultureInfo Culture { get; }

        string GetString(string name);
    }

    public interface IResourceProviderFactory
    {
        IResourceProvider CreateResourceProvider(CultureInfo culture);
    }

    public sealed class ResourceManagerResourceProvider : IResourceProvider
    {
        private readonly ResourceManager _resourceManager;

        public ResourceManagerResourceProvider(ResourceManager resourceManager, CultureInfo culture)
        {
            _resourceManager = resourceManager;
            Culture = culture;
        }

        public CultureInfo Culture { get; }

        public string GetString(string name) => _resourceManager.GetString(name, Culture);
    }

    public sealed class ResourceManagerResourceProviderFactory : IResourceProviderFactory
    {
        private readonly ResourceManager _resourceManager;

        public ResourceManagerResourceProviderFactory(ResourceManager resourceManager) => _resourceManager = resourceManager;

        public IResourceProvider CreateResourceProvider(CultureInfo culture) => new ResourceManagerResourceProvider(_resourceManager, culture);
    }

    public sealed class CultureIndependentResourceProviderFactory : IResourceProviderFactory
    {
        private readonly ResourceManager _resourceManager;

        public CultureIndependentResourceProviderFactory(string resourceBaseName, Assembly resourceAssembly)
            => _resourceManager = new ResourceManager(resourceBaseName, resourceAssembly);

        public IResourceProvider CreateResourceProvider(CultureInfo culture)
            => new ResourceManagerResourceProvider(_resourceManager, CultureInfo.InvariantCulture);
    }

    public sealed class ResourceProviderFactoryAggregator : IResourceProviderFactory
    {
        private readonly IResourceProviderFactory[] _factories;

        public ResourceProviderFactoryAggregator(params IResourceProviderFactory[] factories) => _factories = factories;

        public IResourceProvider CreateResourceProvider(CultureInfo culture)
            => new AggregatedResourceProvider(culture, _factories.Select(factory => factory.CreateResourceProvider(culture)).ToArray());
    }

    // The first string that one of the providers has.
    internal sealed class AggregatedResourceProvider : IResourceProvider
    {
        private readonly IResourceProvider[] _providers;

        public AggregatedResourceProvider(CultureInfo culture, params IResourceProvider[] providers)
        {
            Culture = culture;
            _providers = providers;
        }

        public CultureInfo Culture { get; }

        public string GetString(string name) => _providers.Select(provider => provider.GetString(name)).FirstOrDefault(value => value != null);
    }
}
