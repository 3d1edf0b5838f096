/*
 * Returns, for a subset type, the first previous-version storage that holds data, trying the
 * factories in array order.
 */
using System;
using System.Linq;
using Enterprise.Configuration.Storage;
using Enterprise.Configuration.SubsetTraits;

namespace Common.Configuration.ConfigurationVersioning
{
    public sealed class PreviousVersionSubsetStotageFactory : ISubsetStorageFactory
    {
        private readonly ISubsetStorageFactory[] _previousVersionFactories;

        public PreviousVersionSubsetStotageFactory(ISubsetDescriptionProvider subsetDescriptionProvider, ISubsetStorageFactory[] previousVersionFactories)
            => _previousVersionFactories = previousVersionFactories;

        public ISubsetStorage CreateSubsetStorage(Type subsetType)
        {
            var storages = _previousVersionFactories.Select(factory => factory.CreateSubsetStorage(subsetType)).ToArray();
            // Every factory's storage is created and loaded before the choice is made. With none
            // holding data, the first storage is returned, and an empty factory array throws
            // IndexOutOfRangeException. Example: [empty, data, data] picks the second.
            return storages.FirstOrDefault(storage => storage.Load<object>(() => null) != null) ?? storages[0];
        }
    }
}
