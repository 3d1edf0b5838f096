/*
 * Exposes a read-only sequence of profile settings objects.
 */
using System.Collections.Generic;

namespace Configuration.SecurityForExchange.Profiles
{
    public interface IProfilesListSubset
    {
        IEnumerable<IProfileSettings> Profiles { get; }
    }
}
