/*
 * Lists the distinguished names of Exchange Web Services virtual directory objects in Active
 * Directory. GetServiceList builds the Microsoft Exchange container path under the services
 * partition and searches it for msExchWebServicesVirtualDirectory objects. It then maps each
 * result to the first value of its distinguishedName attribute.
 */
using System.Collections.Generic;
using System.Linq;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.Logging;

namespace Configuration.SecurityForExchange.ExchangeWebServices
{
    public sealed class ExchangeWebServiceListProvider
    {
        private readonly IDirectoryEntryFactory _directoryEntryFactory;
        private readonly IActiveDirectoryPartitionResolver _partitionResolver;

        public ExchangeWebServiceListProvider(IComponentLogger logger, IDirectoryEntryFactory directoryEntryFactory, IActiveDirectoryPartitionResolver partitionResolver)
        {
            _directoryEntryFactory = directoryEntryFactory;
            _partitionResolver = partitionResolver;
        }

        public IEnumerable<string> GetServiceList()
        {
            // Prepends "CN=Microsoft Exchange," to the partition's distinguished name. ToLdapPath
            // then turns that into a path for the search.
            var exchangeContainer = "CN=Microsoft Exchange," + _partitionResolver.ServicesPartition;
            // Only distinguishedName is requested. The Select is lazy, so the per-item conversion
            // runs only when the caller enumerates the result.
            return ActiveDirectoryHelper.FindByPath(_directoryEntryFactory, exchangeContainer.ToLdapPath(), "(objectClass=msExchWebServicesVirtualDirectory)", new[] { "distinguishedName" })
                .Items.Select(item => item["distinguishedName"][0].GetString());
        }
    }
}
