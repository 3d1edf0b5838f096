// Stand-in for the maker's platform (Enterprise.Common.DatabaseAccess): database connection factories.
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;

namespace Enterprise.Common.DatabaseAccess
{
    public interface IDatabaseConnectionFactory
    {
    }

    public sealed class SqlServerDbConnectionFactory : IDatabaseConnectionFactory
    {
        private readonly ConnectionParameters _connectionParameters;
        private readonly string _failoverPartner;
        private readonly Credentials _credentials;
        private readonly IResourceProvider _resourceProvider;
        private readonly IComponentLogger _logger;

        public SqlServerDbConnectionFactory(ConnectionParameters connectionParameters, string failoverPartner, Credentials credentials, IResourceProvider resourceProvider, IComponentLogger logger)
        {
            _connectionParameters = connectionParameters;
            _failoverPartner = failoverPartner;
            _credentials = credentials;
            _resourceProvider = resourceProvider;
            _logger = logger;
        }
    }
}
