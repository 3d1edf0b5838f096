// Stand-in for the maker's platform (Enterprise.Configuration.Loader): default subset providers.
namespace Enterprise.Configuration.Loader
{
    public interface ISubsetsProvider
    {
    }

    public sealed class NoSubsetProvider : ISubsetsProvider
    {
    }
}
