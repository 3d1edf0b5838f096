/*
 * Stores the given ProfileSubsetBasedSettingsProvider and IComponentLogger in read-only fields.
 * The constructor assigns them without checking either for null.
 */
using Enterprise.Common.Logging;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class ProfileRoleSidProviderFactory
    {
        private readonly ProfileSubsetBasedSettingsProvider _settingsProvider;
        private readonly IComponentLogger _logger;

        public ProfileRoleSidProviderFactory(ProfileSubsetBasedSettingsProvider settingsProvider, IComponentLogger logger)
        {
            _settingsProvider = settingsProvider;
            _logger = logger;
        }
    }
}
