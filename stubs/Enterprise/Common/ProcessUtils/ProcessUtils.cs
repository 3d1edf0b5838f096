// Stand-in for the maker's platform (Enterprise.Common.ProcessUtils): running console programs.
using System;

namespace Enterprise.Common.ProcessUtils
{
    public static class ProcessUtils
    {
        public static ConsoleProcessExecutionResult ExecuteConsoleProcess(string fileName, string arguments, TimeSpan timeout, int maxOutputLength)
        {
            throw new NotImplementedException();
        }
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
