using Common.ActiveDirectoryConfigurationStorage.Interfaces;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class GlobalRoleSidProvider : IRoleSidProvider
    {
        private readonly IDirectoryEntryFactory _directoryEntryFactory;
        private readonly IResourceProvider _englishResourceProvider;
        private readonly ComponentLoggerUntypedWrapper<ActiveDirectoryLoggerEventType> _logger;

        public GlobalRoleSidProvider(
            IDirectoryEntryFactory directoryEntryFactory,
            IResourceProvider englishResourceProvider,
            ComponentLoggerUntypedWrapper<ActiveDirectoryLoggerEventType> logger)
        {
            _directoryEntryFactory = directoryEntryFactory;
            _englishResourceProvider = englishResourceProvider;
            _logger = logger;
        }
    }
}
