/*
 * Reports whether the operating system, not the current process, is 64-bit.
 */
using System;

namespace Installation.CustomActions.ExchangeAccess
{
    public static class WindowsSystemBitnessDetector
    {
        public static bool Is64Bit => Environment.Is64BitOperatingSystem;
    }
}
