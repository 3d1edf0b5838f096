/*
 * Reports this server's identifier: the cluster name when the watched cluster's type is
 * Enterprise, otherwise the full machine name.
 */
using ClusterAwareness.Interfaces;
using Common.ActiveDirectoryConfigurationStorage;
using Enterprise.Common;

namespace Common.Dag
{
    public sealed class ExchangeServerIdentityProvider : IExchangeServerIdentityProvider
    {
        private readonly IDagClusterWatcher _dagClusterWatcher;

        public ExchangeServerIdentityProvider(IDagClusterWatcher dagClusterWatcher) => _dagClusterWatcher = dagClusterWatcher;

        public string ServerIdentifier
        {
            get
            {
                // The identifier is rebuilt from the watcher's cluster information on every
                // access; this class caches nothing.
                var cluster = _dagClusterWatcher.ClusterInformation;
                return cluster.ClusterType == DagClusterType.Enterprise ? cluster.Name : HostAndDomainEnvironment.FullMachineName;
            }
        }
    }
}
