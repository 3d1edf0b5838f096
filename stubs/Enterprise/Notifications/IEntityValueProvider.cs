// Stand-in for the maker's platform (Enterprise.Notifications): values for template placeholders.
using System.Collections.Generic;

namespace Enterprise.Notifications
{
    public interface IEntityValueProvider
    {
        IEnumerable<KeyValuePair<string, string>> GetValues();
    }
}
