/*
 * Runs an Exchange management script in a fresh powershell.exe process and returns its standard
 * output. The process is started with "-Command -", so it reads its commands from standard input.
 * The composed text, passed as the process input, first loads the Exchange snap-in chosen by the
 * PowershellVersion and then runs the caller's script. A nonzero exit code raises
 * PowerShellScriptExecutionException carrying the error output.
 */
using System.Threading;
using Enterprise.Common.Logging;
using Enterprise.Common.ProcessUtils;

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

        public string Run(string script)
        {
            _logger.WriteInformation("PowerShell: " + script);
            // V2 selects the E2010 snap-in and any other value selects Admin; the trailing newline
            // ends the command line that PowerShell reads from standard input.
            var result = ProcessUtils.ExecuteConsoleProcess("powershell.exe", "-NoProfile -NonInteractive -Command -", Timeout.InfiniteTimeSpan, int.MaxValue,
                "Add-PSSnapin Microsoft.Exchange.Management.PowerShell." + (_powershellVersion == PowershellVersion.V2 ? "E2010; " : "Admin; ") + script + "\n");
            if (result.ExitCode != 0)
            {
                throw new PowerShellScriptExecutionException(result.ErrorOutput);
            }
            return result.Output;
        }
    }
}
