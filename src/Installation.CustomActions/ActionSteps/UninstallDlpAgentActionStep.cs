/*
 * Uninstalls the DLP routing transport agent during an upgrade, and reinstalls it on rollback.
 * ShouldExecute returns false for a forced server install. Otherwise it builds a configuration
 * manager over the previous product version's storage in a temporary directory and loads the
 * server installation list. It finds this machine by its full name and checks whether the Dlp
 * component is deployed there. Any exception handled by CriticalExceptionSafeHandle is logged and
 * treated as false. ExecuteAction and RollbackAction each build a new registrar from the base
 * class settings.
 */
using System;
using Configuration.SecurityForExchange;
using Configuration.SecurityForExchange.ExchangeServer;
using Enterprise.Common;
using Enterprise.Common.Localizing;
using Enterprise.Configuration;
using Enterprise.Configuration.Loader;
using Enterprise.Configuration.Storage;
using Enterprise.Installation.CustomActions;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class UninstallDlpAgentActionStep : BaseTransportAgentActionStep
    {
        public UninstallDlpAgentActionStep(Func<IResourceProvider, string> getAgentName) :
            base(getAgentName,
                TransportAgentInformation.DlpRoutingAgentFactoryTypeName,
                _ => string.Empty,
                isFirstInAgentsQueue: false
            )
        { }

        public override bool ShouldExecute
        {
            get
            {
                if (Properties.DoForceInstallServer)
                {
                    return false;
                }
                return ExceptionHandling.CriticalExceptionSafeHandle(() =>
                {
                    // The previous-version configuration is loaded before IsUpgrade is tested, so
                    // the load also runs in other modes.
                    IConfigurationManager configurationManager = CreatePreviousProductVersionConfigurationManager(new Enterprise.Common.Utilities.TemporaryDirectory().Path);
                    IServerProductInstallationList3 serverInstallationList = configurationManager.Load<IServerProductInstallationList3>();
                    IServerInstallationSet server = serverInstallationList.GetServerByIdentifier(HostAndDomainEnvironment.FullMachineName);
                    // For example, an upgrade on a server whose previous deployment lists Dlp
                    // returns true; a repair on the same server returns false.
                    return IsUpgrade && server.DeploymentInformation.IsComponentInstalled("Dlp");
                }, exception =>
                {
                    // Only the exception message is logged. The step is then skipped rather than
                    // failing the installation.
                    Log(exception.Message, Enterprise.Common.Logging.EventSeverity.Error);
                    return false;
                });
            }
        }

        public override ActionResult ExecuteAction()
        {
            CreateAgentRegistrar().Uninstall();
            return ActionResult.Success;
        }

        public override void RollbackAction()
        {
            // Reinstalls the agent with IsFirstInAgentsQueue, which this class always sets to
            // false.
            CreateAgentRegistrar().Install(IsFirstInAgentsQueue);
        }

        private IConfigurationManager CreatePreviousProductVersionConfigurationManager(string installationDirectory)
        {
            // Storage is limited to one factory that reads the previous product version's subsets
            // from the given directory, with no logging aspect and no subset provider.
            return StorageConfiguration.Create(
                InstallerEnvironment.Logger,
                installationDirectory,
                InstallerEnvironment.XmlSerializerProvider,
                _ => new ISubsetStorageFactory[] { InstallerEnvironment.CreateServerPreviousProductVersionSubsetStorageFactory(installationDirectory) },
                StorageConfiguration.NoLoggingAspect,
                StorageConfiguration.UserSpecificCodecProvider,
                _ => new NoSubsetProvider());
        }
    }
}
