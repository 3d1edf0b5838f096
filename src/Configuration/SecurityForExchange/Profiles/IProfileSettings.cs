/*
 * A named profile with a mutable collection of server strings.
 */
using System.Collections.Generic;

namespace Configuration.SecurityForExchange.Profiles
{
    public interface IProfileSettings
    {
        string Name { get; }

        ICollection<string> Servers { get; }
    }
}
