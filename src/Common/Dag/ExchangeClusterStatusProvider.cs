/*
 * Keeps a cluster watcher and the machine's full name, both set at construction.
 * InstallerStorageFactoryResolver takes an instance as a constructor argument.
 */
using ClusterAwareness.Interfaces;

namespace Common.Dag
{
    public sealed class ExchangeClusterStatusProvider
    {
        private readonly IDagClusterWatcher _dagClusterWatcher;
        private readonly string _fullMachineName;

        public ExchangeClusterStatusProvider(IDagClusterWatcher dagClusterWatcher, string fullMachineName)
        {
            _dagClusterWatcher = dagClusterWatcher;
            _fullMachineName = fullMachineName;
        }
    }
}
