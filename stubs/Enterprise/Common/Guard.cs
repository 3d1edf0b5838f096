// Stand-in for the maker's platform (Enterprise.Common): argument and state guards.
using System;

namespace Enterprise.Common
{
    public static class Guard
    {
        public static void CheckNotEmpty(string value, string parameterName)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(string.Format("Parameter '{0}' must not be empty.", parameterName), parameterName);
            }
        }

        public static void CheckTrue(bool condition, string message) => CheckTrue(condition, () => new InvalidOperationException(message));

        public static void CheckTrue(bool condition, Func<Exception> exceptionFactory)
        {
            if (!condition)
            {
                throw exceptionFactory();
            }
        }
    }

    public static class AdvancedGuard
    {
        public static void CheckValuesNotNull(object anonymousObjectWithValues)
        {
            foreach (var property in anonymousObjectWithValues.GetType().GetProperties())
            {
                if (property.GetValue(anonymousObjectWithValues) == null)
                {
                    throw new ArgumentNullException(property.Name);
                }
            }
        }
    }
}
