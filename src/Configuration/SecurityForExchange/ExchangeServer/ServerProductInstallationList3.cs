/*
 * Keeps server installation sets in a List exposed as ICollection, so callers add and remove
 * directly.
 */
using System.Collections.Generic;
using System.Linq;

namespace Configuration.SecurityForExchange.ExchangeServer
{
    public sealed class ServerProductInstallationList3 : IServerProductInstallationList3
    {
        public ICollection<IServerInstallationSet> Servers { get; } = new List<IServerInstallationSet>();

        /// <summary>
        /// String == compares ordinally and is case-sensitive. With duplicate identifiers the
        /// earliest-added set wins, and no match returns null.
        /// </summary>
        public IServerInstallationSet GetServerByIdentifier(string serverIdentifier)
            => Servers.FirstOrDefault(server => server.ServerIdentifier == serverIdentifier);
    }
}
