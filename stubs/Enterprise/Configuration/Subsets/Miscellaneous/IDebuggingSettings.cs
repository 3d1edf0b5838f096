// Stand-in for the maker's platform (Enterprise.Configuration.Subsets.Miscellaneous): the debugging settings subset.
namespace Enterprise.Configuration.Subsets.Miscellaneous
{
    public interface IDebuggingSettings
    {
        bool UseLastInstallationData { get; set; }
    }
}
