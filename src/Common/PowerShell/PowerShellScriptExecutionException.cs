/*
 * Thrown by ExchangePowerShellScript.Run on a nonzero exit; the message holds PowerShell's error
 * output.
 */
using System;

namespace Common.PowerShell
{
    public class PowerShellScriptExecutionException : Exception
    {
        public PowerShellScriptExecutionException(string message)
            : base(message)
        { }
    }
}
