// Stand-in for the maker's platform (Enterprise.Common.Helpers.FlaggedEnum): enum parsing and flag tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Enterprise.Common.Helpers.FlaggedEnum
{
    public static class EnumParser
    {
        public static T Parse<T>(string value) where T : struct => (T)Enum.Parse(typeof(T), value, true);
    }

    public static class EnumExtensions
    {
        public static bool IsFlagSet<T>(this T value, T flag) where T : struct, Enum
        {
            var flagBits = Convert.ToInt64(flag);
            var valueBits = Convert.ToInt64(value);
            return flagBits == 0 ? valueBits == 0 : (valueBits & flagBits) != 0;
        }

        public static bool AreAllFlagsSet<T>(this T value, T flags) where T : struct, Enum
        {
            var flagBits = Convert.ToInt64(flags);
            return (Convert.ToInt64(value) & flagBits) == flagBits;
        }

        public static IEnumerable<T> GetValues<T>() where T : struct, Enum => Enum.GetValues(typeof(T)).Cast<T>();
    }
}
