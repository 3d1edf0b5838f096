using System;
using Enterprise.Common.Logging;

namespace Common.PowerShell
{
    public sealed class ExchangePowerShellScript
    {
        private readonly IComponentLogger _logger;
        private readonly PowershellVersion _powershellVersion;

        public ExchangePowerShellScript(IComponentLogger logger, PowershellVersion powershellVersion)
        {
            _logger = logger;
            _powershellVersion = powershellVersion;
        }

        public string Run(string script) => throw new NotImplementedException();
    }
}
