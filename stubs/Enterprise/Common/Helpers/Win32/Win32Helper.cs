// Stand-in for the maker's platform (Enterprise.Common.Helpers.Win32): elevation (root = elevated) and the UAC flag.
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Enterprise.Common.Helpers.Win32
{
    public static class Win32Helper
    {
        public static bool IsElevated() => geteuid() == 0;

        [DllImport("libc")]
        private static extern uint geteuid();
    }

    public interface IUacEnvironment
    {
        bool IsUacEnabled { get; }
    }

    public sealed class UacEnvironment : IUacEnvironment
    {
        public bool IsUacEnabled
            => !int.TryParse(RegistryHelper.GetValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System", "EnableLUA"), out var enableLua)
            || enableLua != 0;
    }
}
