/*
 * Blocks the main thread forever, so the process runs until it is killed.
 */
using System.Threading;

namespace Installation.UserContextHolder
{
    internal static class Program
    {
        private static void Main() => Thread.Sleep(Timeout.Infinite);
    }
}
