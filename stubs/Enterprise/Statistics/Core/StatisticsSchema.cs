// Stand-in for the maker's platform (Enterprise.Statistics.Core): a statistics schema.
namespace Enterprise.Statistics.Core
{
    public sealed class StatisticsSchema
    {
    }
}
