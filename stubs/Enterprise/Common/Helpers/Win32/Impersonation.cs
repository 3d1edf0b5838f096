// Stand-in for the maker's platform (Enterprise.Common.Helpers.Win32): token impersonation.
using System;
using Enterprise.Common.Localizing;

namespace Enterprise.Common.Helpers.Win32
{
    public sealed class ProcessTokenImpersonator : IDisposable
    {
        private readonly int _tokenHolderProcessId;

        public ProcessTokenImpersonator(int tokenHolderProcessId)
        {
            _tokenHolderProcessId = tokenHolderProcessId;
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }
    }

    public static class Impersonator
    {
        public static T ExecuteWithImpersonationIfNeeded<T>(Func<T> action, Credentials credentials, IResourceProvider resourceProvider, bool needRevertImpersonation)
        {
            throw new NotImplementedException();
        }
    }
}
