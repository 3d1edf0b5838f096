// Stand-in for the maker's platform (Enterprise.Configuration.Subsets.DeploymentInformation): deployment subsets and the deployment information.
using System.Collections.Generic;
using System.Linq;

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

    public class DeploymentInformation : IDeploymentInformation
    {
        public ICollection<IComponentInformation> Components { get; } = new List<IComponentInformation>();

        public bool IsComponentInstalled(string componentId) => Components.Any(component => component.ComponentId == componentId);
    }
}
