/*
 * Empty interface with no members, so implementers take on no required behavior.
 */
namespace Configuration.SecurityForExchange.Statistics
{
    public interface IRenviliaReportGenerationTaskScheduleSettingsSubset
    {
    }
}
