// Stand-in for the maker's platform (Enterprise.Configuration.UpdateNotifications): notifies of subset updates.
namespace Enterprise.Configuration.UpdateNotifications
{
    public sealed class SubsetUpdatingNotifier
    {
    }
}
