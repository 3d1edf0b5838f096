using System;
using System.Collections.Generic;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.Logging;

namespace Configuration.SecurityForExchange.ExchangeWebServices
{
    public sealed class ExchangeWebServiceListProvider
    {
        private readonly IComponentLogger _logger;
        private readonly IDirectoryEntryFactory _directoryEntryFactory;
        private readonly IActiveDirectoryPartitionResolver _partitionResolver;

        public ExchangeWebServiceListProvider(IComponentLogger logger, IDirectoryEntryFactory directoryEntryFactory, IActiveDirectoryPartitionResolver partitionResolver)
        {
            _logger = logger;
            _directoryEntryFactory = directoryEntryFactory;
            _partitionResolver = partitionResolver;
        }

        public IEnumerable<string> GetServiceList() => throw new NotImplementedException();
    }
}
