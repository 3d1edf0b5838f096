/*
 * Upgrades configuration by copying previous-version subsets into current storage wherever the
 * current one is absent, for the subset types TraitsHelper derives from the description provider.
 */
using Enterprise.Configuration.SubsetTraits;

namespace Common.Configuration.ConfigurationVersioning
{
    public sealed class ConfigurationUpgrader
    {
        private readonly ConfigurationUpgraderParameters _parameters;

        public ConfigurationUpgrader(ConfigurationUpgraderParameters parameters) => _parameters = parameters;

        public void UpgradeConfiguration() => _parameters.CopyMissingSubsets(TraitsHelper.SubsetTypes(_parameters.SubsetDescriptionProvider));
    }
}
