/*
 * Removes a server, given by full machine name, from the server list of every profile in the
 * profiles subset. The whole pass runs inside one Modify call on the configuration manager.
 */
using Configuration.SecurityForExchange.Profiles;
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

        public void RemoveServerFromProfile(string fullMachineName)
        {
            _configurationManager.Modify<IProfilesListSubset>(profiles =>
            {
                foreach (var profile in profiles.Profiles)
                {
                    profile.Servers.Remove(fullMachineName);
                }
            });
        }
    }
}
