/*
 * Exposes profiles as a plain sequence of strings, not settings objects.
 */
using System.Collections.Generic;

namespace Configuration.SecurityForExchange.Profiles
{
    public interface IProfilesRolesListSubset
    {
        IEnumerable<string> Profiles { get; }
    }
}
