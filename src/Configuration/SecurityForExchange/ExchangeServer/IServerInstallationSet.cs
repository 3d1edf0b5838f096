using Enterprise.Configuration.Subsets.DeploymentInformation;

namespace Configuration.SecurityForExchange.ExchangeServer
{
    public interface IServerInstallationSet
    {
        IDeploymentInformation DeploymentInformation { get; }
    }
}
