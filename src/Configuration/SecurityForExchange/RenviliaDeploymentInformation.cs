/*
 * Concrete deployment information that adds the Exchange version and role flags as
 * auto-properties. A new instance starts at NotExist, with every flag false.
 */
using Enterprise.Configuration.Subsets.DeploymentInformation;

namespace Configuration.SecurityForExchange
{
    public sealed class RenviliaDeploymentInformation : DeploymentInformation, IRenviliaDeploymentInformation
    {
        public MicrosoftExchangeVersion ExchangeVersion { get; set; }

        public bool IsEdge { get; set; }

        public bool IsHub { get; set; }

        public bool IsMailbox { get; set; }
    }
}
