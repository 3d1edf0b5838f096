// Stand-in for the maker's platform (Enterprise.Configuration.Subsets.DeploymentInformation): deployment subsets.
using System.Collections.Generic;

namespace Enterprise.Configuration.Subsets.DeploymentInformation
{
    public interface IBackendDatabaseConfiguration2
    {
        string SqlServerName { get; }

        string DatabaseName { get; }

        string AdditionalConnectionParametes { get; }

        string FailoverPartner { get; }
    }

    public interface IComponentInformation
    {
        string ComponentId { get; set; }
    }

    public interface IDeploymentInformation
    {
        ICollection<IComponentInformation> Components { get; }

        bool IsComponentInstalled(string componentId);
    }
}
