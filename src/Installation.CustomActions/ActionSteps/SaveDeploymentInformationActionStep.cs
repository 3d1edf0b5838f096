/*
 * On install, upgrade or repair, builds a deployment information record and saves it through the
 * configuration manager. The record lists one component for each installing feature, plus the
 * Exchange version and the roles present on the machine.
 */
using Configuration.SecurityForExchange;
using Enterprise.Configuration;
using Enterprise.Configuration.Persistence;
using Enterprise.Configuration.Subsets.DeploymentInformation;
using Enterprise.Common.Helpers.FlaggedEnum;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class SaveDeploymentInformationActionStep : RenviliaActionStepBase
    {
        /// <summary>
        /// A single subset type manager creates both the deployment record and every component
        /// entry.
        /// </summary>
        private readonly ISubsetTypeManager _subsetTypeManager = new SubsetTypeManager();

        public override bool ShouldExecute { get { return IsInstallOrUpgradeOrRepair; } }

        public override Microsoft.Deployment.WindowsInstaller.ActionResult ExecuteAction()
        {
            var deploymentInformation = _subsetTypeManager.CreateObject<IRenviliaDeploymentInformation>();
            // The component id strings are the values written to the saved configuration.
            AddComponentIfFeatureInstalling(RenviliaFeatures.Antispam, "Antispam", deploymentInformation);
            AddComponentIfFeatureInstalling(RenviliaFeatures.AntivirusMailbox, "AntivirusEws", deploymentInformation);
            AddComponentIfFeatureInstalling(RenviliaFeatures.AntivirusTransport, "AntivirusTransport", deploymentInformation);
            AddComponentIfFeatureInstalling(RenviliaFeatures.Console, "Console", deploymentInformation);
            // The two antivirus flags are combined into one mask, and IsFlagSet on that mask
            // decides whether the extra "Antivirus" entry is added. The list can therefore hold up
            // to five components.
            AddComponentIfFeatureInstalling(RenviliaFeatures.AntivirusTransport | RenviliaFeatures.AntivirusMailbox, "Antivirus", deploymentInformation);

            // The version comes from the installer properties, while the three role flags come
            // from the roles provider at save time.
            deploymentInformation.ExchangeVersion = Properties.ExchangeServerVersionAndRoles.Version;
            deploymentInformation.IsEdge = InstallerEnvironment.ExchangeRolesProvider.IsEdgeTransportRoleExist;
            deploymentInformation.IsHub = InstallerEnvironment.ExchangeRolesProvider.IsHubTransportRoleExist;
            deploymentInformation.IsMailbox = InstallerEnvironment.ExchangeRolesProvider.IsMailboxRoleExist;

            ActionStepEnvironment.ConfigurationManager.Save(deploymentInformation);

            return Microsoft.Deployment.WindowsInstaller.ActionResult.Success;
        }

        /// <summary>
        /// Does nothing when the feature is not installing. Otherwise it adds one newly created
        /// component carrying the given id.
        /// </summary>
        private void AddComponentIfFeatureInstalling(RenviliaFeatures renviliaFeature, string featureId, IDeploymentInformation deploymentInformation)
        {
            if (!Properties.InstallingFeatures.IsFlagSet(renviliaFeature))
            {
                return;
            }

            var componentInformation = _subsetTypeManager.CreateObject<IComponentInformation>();
            componentInformation.ComponentId = featureId;
            deploymentInformation.Components.Add(componentInformation);
        }
    }
}
