/*
 * Extends the shared deployment information with the detected Exchange version and settable flags
 * for the edge, hub and mailbox roles.
 */
using Enterprise.Configuration.Subsets.DeploymentInformation;

namespace Configuration.SecurityForExchange
{
    public interface IRenviliaDeploymentInformation : IDeploymentInformation
    {
        MicrosoftExchangeVersion ExchangeVersion { get; set; }

        bool IsEdge { get; set; }

        bool IsHub { get; set; }

        bool IsMailbox { get; set; }
    }
}
