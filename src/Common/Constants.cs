/*
 * Product version strings. PreviousProductVersions returns a fresh array on each access, so edits
 * by a caller never persist.
 */
namespace Common
{
    public static class Constants
    {
        public static string ProductVersionTableName => "ProductVersion";

        public static string CurrentProductVersion => "9.0.0.0";

        public static string[] PreviousProductVersions => new[] { "8.0.2.0" };
    }
}
