/*
 * Creates storages for profile subsets by passing "<profile name>,CN=Profiles" as the container
 * name. The object therefore lands at CN=<subset>,CN=<profile name>,CN=Profiles under the global
 * container. The status provider is asked again for each storage created.
 */
using System;
using Common.ActiveDirectoryConfigurationStorage.Interfaces;
using Enterprise.Configuration.Storage;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class ProfileStorageFactory
    {
        private readonly ActiveDirectoryConfigurationStorageFactoryParameters _parameters;
        private readonly IServerProfileStatusProvider _profileStatusProvider;

        public ProfileStorageFactory(ActiveDirectoryConfigurationStorageFactoryParameters parameters, IServerProfileStatusProvider profileStatusProvider)
        {
            _parameters = parameters;
            _profileStatusProvider = profileStatusProvider;
        }

        public ISubsetStorage CreateSubsetStorage(Type subsetType)
        {
            return _parameters.CreateStorage(subsetType, _profileStatusProvider.GetServerProfileStatus().ProfileName + ",CN=Profiles");
        }
    }
}
