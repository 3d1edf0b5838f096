// Stand-in for the maker's platform (Enterprise.Statistics.Schema): converts schema descriptions into statistics schemas.
namespace Enterprise.Statistics.Schema
{
    public sealed class StatisticsSchemaConverter
    {
    }
}
