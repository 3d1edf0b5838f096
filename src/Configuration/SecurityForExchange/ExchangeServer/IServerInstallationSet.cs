/*
 * Pairs a settable server identifier with read-only deployment information;
 * ServerProductInstallationList3 matches sets by that identifier.
 */
using Enterprise.Configuration.Subsets.DeploymentInformation;

namespace Configuration.SecurityForExchange.ExchangeServer
{
    public interface IServerInstallationSet
    {
        string ServerIdentifier { get; set; }

        IDeploymentInformation DeploymentInformation { get; }
    }
}
