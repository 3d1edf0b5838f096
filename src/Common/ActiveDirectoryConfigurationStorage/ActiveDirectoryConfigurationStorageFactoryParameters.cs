/*
 * Bundles what the storage factories share and turns a subset type plus a container name into a
 * subset storage. CreateStorage builds a new serializer for the type on each call and pairs it
 * with the common parameters. The container name becomes the server-identifier part of the
 * storage's distinguished name. The global factory passes null, the identifiable factory passes
 * the server identifier, and the profile factory passes a profile path.
 */
using System;
using Enterprise.Configuration;
using Enterprise.Configuration.Persistence;
using Enterprise.Configuration.Storage;
using Enterprise.Configuration.SubsetTraits;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class ActiveDirectoryConfigurationStorageFactoryParameters
    {
        public ActiveDirectoryConfigurationStorageFactoryParameters(
            XmlSubsetSerializerProvider xmlSubsetSerializerProvider,
            ISubsetTypeManager subsetTypeManager,
            ISubsetDescriptionProvider subsetDescriptionProvider,
            CommonActiveDirectoryStorageParameters commonParameters,
            ActiveDirectorySubsetsCacheStub activeDirectorySubsetsCache)
        {
            XmlSubsetSerializerProvider = xmlSubsetSerializerProvider;
            SubsetTypeManager = subsetTypeManager;
            SubsetDescriptionProvider = subsetDescriptionProvider;
            CommonParameters = commonParameters;
            ActiveDirectorySubsetsCache = activeDirectorySubsetsCache;
        }

        public XmlSubsetSerializerProvider XmlSubsetSerializerProvider { get; }

        public ISubsetTypeManager SubsetTypeManager { get; }

        public ISubsetDescriptionProvider SubsetDescriptionProvider { get; }

        public CommonActiveDirectoryStorageParameters CommonParameters { get; }

        public ActiveDirectorySubsetsCacheStub ActiveDirectorySubsetsCache { get; }

        public ISubsetStorage CreateStorage(Type subsetType, string containerName)
        {
            // Each call returns a new storage object; nothing is cached between calls.
            return new ActiveDirectoryIdentifiableConfigurationStorage(
                CommonParameters,
                new ActiveDirectoryConfigurationStorageParameters(subsetType, XmlSubsetSerializerProvider.CreateSubsetSerializer(subsetType)),
                containerName);
        }
    }
}
