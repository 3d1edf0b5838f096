namespace ClusterAwareness.Interfaces
{
    public sealed class DagClusterInformation
    {
        public DagClusterInformation(DagClusterType clusterType)
        {
            ClusterType = clusterType;
        }

        public DagClusterType ClusterType { get; }
    }
}
