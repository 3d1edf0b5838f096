using System;

namespace Common.Configuration.ConfigurationVersioning
{
    public sealed class GlobalVersionedConfigurationUpgrader
    {
        private readonly ConfigurationUpgraderParameters _parameters;

        public GlobalVersionedConfigurationUpgrader(ConfigurationUpgraderParameters parameters)
        {
            _parameters = parameters;
        }

        public void UpgradeConfiguration() => throw new NotImplementedException();
    }
}
