using System;
using ClusterAwareness.Interfaces;
using Common.ActiveDirectoryConfigurationStorage;

namespace Common.Dag
{
    public sealed class ExchangeServerIdentityProvider : IExchangeServerIdentityProvider
    {
        private readonly IDagClusterWatcher _dagClusterWatcher;

        public ExchangeServerIdentityProvider(IDagClusterWatcher dagClusterWatcher)
        {
            _dagClusterWatcher = dagClusterWatcher;
        }

        public string ServerIdentifier => throw new NotImplementedException();
    }
}
