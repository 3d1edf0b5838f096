// Stand-in for the maker's platform (Enterprise.Common.Collections): sequence helpers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Enterprise.Common.Collections
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }

        public static string JoinToString<T>(this IEnumerable<T> source, string separator) => string.Join(separator, source);

        public static string JoinToString<T>(this IEnumerable<T> source, string separator, Func<T, string> selector)
            => string.Join(separator, source.Select(selector));

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
