using System;
using Enterprise.Configuration;

namespace Common.Configuration
{
    public sealed class ProfileConfigurationManager
    {
        private readonly IConfigurationManager _configurationManager;

        public ProfileConfigurationManager(IConfigurationManager configurationManager)
        {
            _configurationManager = configurationManager;
        }

        public void RemoveServerFromProfile(string fullMachineName) => throw new NotImplementedException();
    }
}
