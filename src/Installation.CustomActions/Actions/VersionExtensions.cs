/*
 * Returns true when the first version is at least the second, comparing Major first, then Minor,
 * and using Version.CompareTo only when both are equal.
 */
using System;


namespace Installation.CustomActions.Actions
{
    public static class VersionExtensions
    {
        public static bool IsLargerOrEqualTo(this Version thisVersion, Version anotherVersion)
        {
            // The == operator also treats two null references as equal, so that case returns true
            // before any field is read.
            if (thisVersion == anotherVersion)
            {
                return true;
            }
            var majorDifference = thisVersion.Major - anotherVersion.Major;
            if (majorDifference != 0)
            {
                return majorDifference > 0;
            }
            var minorDifference = thisVersion.Minor - anotherVersion.Minor;
            // With equal Major and Minor, CompareTo decides on Build and Revision; for example,
            // 2.1.5 against 2.1.3 gives true.
            return (minorDifference == 0) ? thisVersion.CompareTo(anotherVersion) >= 0 : (minorDifference > 0);
        }
    }
}
