// Stand-in for the maker's platform (Enterprise.Configuration.Logging): a logger that drops everything.
using System;
using Enterprise.Common.Logging;

namespace Enterprise.Configuration.Logging
{
    public sealed class EmptyConfigurationLogger : IComponentLogger
    {
        public void WriteInformation(string message)
        {
        }

        public void WriteWarning(string message)
        {
        }

        public void WriteError(string message)
        {
        }

        public void WriteException(string message, Exception exception, bool isError)
        {
        }
    }
}
