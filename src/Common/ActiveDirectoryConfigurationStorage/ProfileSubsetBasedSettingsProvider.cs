/*
 * Keeps a configuration manager factory, passed to the constructor, in a private field and
 * declares no other members.
 */
using System;
using Enterprise.Configuration;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class ProfileSubsetBasedSettingsProvider
    {
        private readonly Func<IConfigurationManager> _configurationManagerFactory;

        public ProfileSubsetBasedSettingsProvider(Func<IConfigurationManager> configurationManagerFactory)
        {
            _configurationManagerFactory = configurationManagerFactory;
        }
    }
}
