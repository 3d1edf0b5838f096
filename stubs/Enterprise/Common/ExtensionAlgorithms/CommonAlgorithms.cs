// Stand-in for the maker's platform (Enterprise.Common.ExtensionAlgorithms): string comparisons.
using System;

namespace Enterprise.Common.ExtensionAlgorithms
{
    public static class CommonAlgorithms
    {
        public static bool EqualsIgnoreCase(this string value, string other) => string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
    }
}
