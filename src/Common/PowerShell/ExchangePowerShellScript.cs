using System.Diagnostics;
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

        public string Run(string script)
        {
            _logger.WriteInformation("PowerShell: " + script);
            var startInfo = new ProcessStartInfo("powershell.exe", "-NoProfile -NonInteractive -Command -")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(startInfo))
            {
                process.StandardInput.WriteLine("Add-PSSnapin Microsoft.Exchange.Management.PowerShell." + (_powershellVersion == PowershellVersion.V2 ? "E2010; " : "Admin; ") + script);
                process.StandardInput.Close();
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new PowerShellScriptExecutionException(error.Result);
                }
                return output;
            }
        }
    }
}
