/*
 * Carries an immutable pair of cluster type and name; the watcher leaves the name null for None.
 */
namespace ClusterAwareness.Interfaces
{
    public sealed class DagClusterInformation
    {
        public DagClusterInformation(DagClusterType clusterType, string name)
        {
            ClusterType = clusterType;
            Name = name;
        }

        public DagClusterType ClusterType { get; }

        public string Name { get; }
    }
}
