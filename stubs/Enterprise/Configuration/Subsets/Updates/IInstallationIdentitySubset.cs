// Stand-in for the maker's platform (Enterprise.Configuration.Subsets.Updates): the installation identity subset.
using System;

namespace Enterprise.Configuration.Subsets.Updates
{
    public interface IInstallationIdentitySubset
    {
        Guid InstallationIdentifier { get; }
    }
}
