// Stand-in for the maker's platform (Enterprise.Common): exceptions and safe exception handling.
using System;
using System.IO;
using System.Threading;

namespace Enterprise.Common
{
    public class HumanReadableException : Exception
    {
        public HumanReadableException(string message)
            : base(message)
        {
        }

        public HumanReadableException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class InvalidEnumValueException : Exception
    {
        public InvalidEnumValueException(Enum value)
            : base(string.Format("Value '{0}' of enum {1} is not valid here.", value, value.GetType().FullName))
        {
        }
    }

    public static class ExceptionHandling
    {
        public static string ConvertToString(Exception exception)
        {
            return exception.ToString();
        }

        public static T CriticalExceptionSafeHandle<T>(Func<T> action, Func<Exception, T> onException)
        {
            try
            {
                return action();
            }
            catch (Exception e) when (!IsCritical(e))
            {
                return onException(e);
            }
        }

        public static void SafeHandleFileBlockedError(Action action, Action<IOException> onFileBlocked)
        {
            try
            {
                action();
            }
            catch (IOException e) when ((e.HResult & 0xFFFF) == 32 || (e.HResult & 0xFFFF) == 33)
            {
                onFileBlocked(e);
            }
        }

        private static bool IsCritical(Exception exception)
        {
            return exception is OutOfMemoryException || exception is StackOverflowException
                || exception is ThreadAbortException || exception is AccessViolationException;
        }
    }
}
