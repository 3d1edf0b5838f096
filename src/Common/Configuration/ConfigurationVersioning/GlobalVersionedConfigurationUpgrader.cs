/*
 * Runs the same copy-if-missing upgrade as ConfigurationUpgrader, limited to subset types whose
 * descriptions carry GlobalSubsetTrait. It takes each matching description's Type as the subset to
 * copy.
 */
using System.Linq;
using Common.Configuration.SubsetsInformation.Traits;

namespace Common.Configuration.ConfigurationVersioning
{
    public sealed class GlobalVersionedConfigurationUpgrader
    {
        private readonly ConfigurationUpgraderParameters _parameters;

        public GlobalVersionedConfigurationUpgrader(ConfigurationUpgraderParameters parameters) => _parameters = parameters;

        public void UpgradeConfiguration() => _parameters.CopyMissingSubsets(_parameters.SubsetDescriptionProvider.WhereHasTrait<GlobalSubsetTrait>().Select(description => description.Type));
    }
}
