/*
 * Exposes the current cluster membership of this machine as a read-only property.
 */
namespace ClusterAwareness.Interfaces
{
    public interface IDagClusterWatcher
    {
        DagClusterInformation ClusterInformation { get; }
    }
}
