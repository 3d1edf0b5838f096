// Stand-in for the maker's platform (Enterprise.Configuration.Loader): default subset providers.
using System;

namespace Enterprise.Configuration.Loader
{
    public interface ISubsetsProvider
    {
        object GetSubset(Type subsetType);
    }

    public sealed class NoSubsetProvider : ISubsetsProvider
    {
        public object GetSubset(Type subsetType) => null;
    }
}
