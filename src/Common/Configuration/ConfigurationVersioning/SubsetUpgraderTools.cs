/*
 * Wraps a component logger as the tool passed to subset upgrader creation.
 */
using Enterprise.Common.Logging;

namespace Common.Configuration.ConfigurationVersioning
{
    public sealed class SubsetUpgraderTools
    {
        public SubsetUpgraderTools(IComponentLogger logger) => Logger = logger;

        public IComponentLogger Logger { get; }
    }
}
