// Stand-in for the maker's platform (Enterprise.Common.Helpers.Win32): token impersonation (checks the token holder process; no token to take here).
using System;
using System.Diagnostics;
using Enterprise.Common.Localizing;

namespace Enterprise.Common.Helpers.Win32
{
    public sealed class ProcessTokenImpersonator : IDisposable
    {
        public ProcessTokenImpersonator(int tokenHolderProcessId) => Process.GetProcessById(tokenHolderProcessId).Dispose();

        public void Dispose()
        { }
    }

    public static class Impersonator
    {
        public static T ExecuteWithImpersonationIfNeeded<T>(Func<T> action, Credentials credentials, IResourceProvider resourceProvider, bool needRevertImpersonation)
            => action();
    }
}
