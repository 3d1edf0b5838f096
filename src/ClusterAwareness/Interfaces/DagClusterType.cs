/*
 * None means no matching group object was found; Enterprise means one was found.
 */
namespace ClusterAwareness.Interfaces
{
    public enum DagClusterType
    {
        None,
        Enterprise
    }
}
