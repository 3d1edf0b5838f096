/*
 * An empty sealed class with no members, state or behavior.
 */
namespace ClusterAwareness
{
    public sealed class NotClusteredExchangeClusterStatusProvider
    {
    }
}
