using Enterprise.Common.Logging;
using Enterprise.Configuration.Storage;

namespace Common.Configuration.Resolvers
{
    public sealed class SubsetStorageFactoryResolverAdapter : ISubsetStorageFactory
    {
        private readonly InstallerStorageFactoryResolver _resolver;
        private readonly IComponentLogger _logger;

        public SubsetStorageFactoryResolverAdapter(InstallerStorageFactoryResolver resolver, IComponentLogger logger)
        {
            _resolver = resolver;
            _logger = logger;
        }
    }
}
