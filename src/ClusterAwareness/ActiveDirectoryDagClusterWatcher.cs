/*
 * Finds the object of class msExchMDBAvailabilityGroup in the configuration partition whose
 * msExchServerLink names this machine, and reports it as cluster information. Each read of
 * ClusterInformation queries the directory again, and nothing is cached. When the directory is
 * unavailable or nothing matches, the result is DagClusterType.None with a null name; otherwise it
 * is Enterprise with the cn of the first match.
 */
using System.Linq;
using ClusterAwareness.Interfaces;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.Logging;

namespace ClusterAwareness
{
    public sealed class ActiveDirectoryDagClusterWatcher : IDagClusterWatcher
    {
        private readonly IDirectoryEntryFactory _directoryEntryFactory;
        private readonly IActiveDirectoryPartitionResolver _partitionResolver;
        private readonly string _machineName;

        public ActiveDirectoryDagClusterWatcher(
            IDirectoryEntryFactory directoryEntryFactory, IActiveDirectoryPartitionResolver partitionResolver, IComponentLogger logger,
            string machineName)
        {
            _directoryEntryFactory = directoryEntryFactory;
            _partitionResolver = partitionResolver;
            _machineName = machineName;
        }

        public DagClusterInformation ClusterInformation
        {
            get
            {
                // Availability is checked first, so a missing directory gives None without any
                // search; the search fetches only the cn attribute.
                var dag = _partitionResolver.IsActiveDirectoryAvailable
                    ? ActiveDirectoryHelper.FindByPath(
                        _directoryEntryFactory,
                        _directoryEntryFactory.GetConfigurationPartition().ToLdapPath(),
                        "(&(objectClass=msExchMDBAvailabilityGroup)(msExchServerLink=CN=" + _machineName + ",*))",
                        new[] { "cn" }).Items.FirstOrDefault()
                    : null;
                // Only the first search result is used, and [0] takes the first of its cn values.
                return dag == null
                    ? new DagClusterInformation(DagClusterType.None, null)
                    : new DagClusterInformation(DagClusterType.Enterprise, dag["cn"][0].GetString());
            }
        }
    }
}
