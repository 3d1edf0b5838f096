/*
 * Memberless interface; SubsetUpgradersCreator returns an empty array of it.
 */
namespace Common.Configuration.ConfigurationVersioning
{
    public interface ISubsetUpgrader
    {
    }
}
