// Stand-in for the maker's platform (Enterprise.Notifications): values for template placeholders.
namespace Enterprise.Notifications
{
    public interface IEntityValueProvider
    {
    }
}
