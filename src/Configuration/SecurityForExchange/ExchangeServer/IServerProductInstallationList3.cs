/*
 * Contract for a mutable collection of server installation sets, with lookup of one set by its
 * identifier.
 */
using System.Collections.Generic;

namespace Configuration.SecurityForExchange.ExchangeServer
{
    public interface IServerProductInstallationList3
    {
        ICollection<IServerInstallationSet> Servers { get; }

        IServerInstallationSet GetServerByIdentifier(string serverIdentifier);
    }
}
