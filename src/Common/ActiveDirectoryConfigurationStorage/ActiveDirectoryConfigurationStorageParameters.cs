/*
 * Pairs a subset type with the serializer built for it, so that one storage instance reads and
 * writes one subset type in one format.
 */
using System;
using Enterprise.Configuration.Persistence;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class ActiveDirectoryConfigurationStorageParameters
    {
        public ActiveDirectoryConfigurationStorageParameters(Type subsetType, ISubsetSerializer subsetSerializer)
        {
            SubsetType = subsetType;
            SubsetSerializer = subsetSerializer;
        }

        public Type SubsetType { get; }

        public ISubsetSerializer SubsetSerializer { get; }
    }
}
