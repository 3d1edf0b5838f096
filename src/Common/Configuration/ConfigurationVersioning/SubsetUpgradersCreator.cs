/*
 * Produces the subset upgrader array; each call returns a new empty array, whatever the arguments.
 */
using Enterprise.Common.Localizing;
using Enterprise.Configuration;

namespace Common.Configuration.ConfigurationVersioning
{
    public static class SubsetUpgradersCreator
    {
        public static ISubsetUpgrader[] CreateSubsetUpgraders(SubsetUpgraderTools tools, ISubsetTypeManager subsetTypeManager, IResourceProvider resourceProvider) => new ISubsetUpgrader[0];
    }
}
