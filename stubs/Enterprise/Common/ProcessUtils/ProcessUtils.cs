// Stand-in for the maker's platform (Enterprise.Common.ProcessUtils): running console programs.
using System;
using System.Diagnostics;

namespace Enterprise.Common.ProcessUtils
{
    public static class ProcessUtils
    {
        public static ConsoleProcessExecutionResult ExecuteConsoleProcess(string fileName, string arguments, TimeSpan timeout, int maxOutputLength, string input = "")
        {
            var startInfo = new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(startInfo))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                var errorOutput = process.StandardError.ReadToEndAsync();
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                if (!process.WaitForExit((int)timeout.TotalMilliseconds))
                {
                    process.Kill();
                    return new ConsoleProcessExecutionResult(true, -1, string.Empty, string.Empty);
                }
                return new ConsoleProcessExecutionResult(false, process.ExitCode, Truncate(output.Result, maxOutputLength), Truncate(errorOutput.Result, maxOutputLength));
            }
        }

        private static string Truncate(string text, int maxLength) => text.Length > maxLength ? text.Substring(0, maxLength) : text;
    }

    public sealed class ConsoleProcessExecutionResult
    {
        public ConsoleProcessExecutionResult(bool timeouted, int exitCode, string output, string errorOutput)
        {
            Timeouted = timeouted;
            ExitCode = exitCode;
            Output = output;
            ErrorOutput = errorOutput;
        }

        public bool Timeouted { get; }

        public int ExitCode { get; }

        public string Output { get; }

        public string ErrorOutput { get; }
    }
}
