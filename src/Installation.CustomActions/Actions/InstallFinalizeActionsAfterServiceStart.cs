using Installation.CustomActions.ActionSteps;
using System.Linq;
using Enterprise.Installation.CustomActions;

namespace Installation.CustomActions.Actions
{
    /// <summary>
    /// Performs actions that needed to be finalized after installation service is started
    /// </summary>
    public class InstallFinalizeActionsAfterServiceStart : RenviliaAggregatedAction
    {
        /// <summary>
        /// Each constructor call builds a new array of new step objects, so two instances of this
        /// action never share a step. Keep the listed order when adding or moving entries, because
        /// the notes inside rely on position, such as removing the server from the profile only
        /// after protection is uninstalled. None of the steps take constructor arguments, and the
        /// environment is passed only to the base.
        /// </summary>
        public InstallFinalizeActionsAfterServiceStart(IRenviliaInstallerEnvironment installerEnvironment) : base(installerEnvironment, new IAggregatedActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties>[]
                        {
                            // Backups should be cleaned up after both uninstall and install.
                            new DeleteBackupedObjectsActionStep(),

                            // OnlineUpdates.dll.cs reference counter database need to be counted every installation
                            new DatabaseReferenceCounterActionStep(),

                            // ..Remove server from the server profile 
                            // NOTE: Should be done only after protection is uninstalled, because only after protection is uninstalled the services are stopped.
                            new RemoveServerFromProfileActionStep(),

                            // ..Send to KSC info that product was (un)installed
                            new InformKscAgentConnectorWasInstalledActionStep(),

                            new DeleteRenviliaProductFoldersAfterUninstallActionStep(),

                            new DeleteBasesFolderOnUninstallActionStep(),

                            new UnregisterPerformanceCountersActionStep(),

                            // ..Fix the uninstall link in the add/remove programs. PATCH with self-uninstall doesn't uninstall the base.
                            new FixUninstallLinkInAddRemoveProgramsActionStep(),

                            new RemoveIdentifiableSubsetsFromAdActionStep(),

                            new AdminConsoleUnregistrationActionStep(),

                            new LeaveInTheSystemTheSignsThatConfigurationAndDataWasKeptFromLastInstallation(),

                            // ..Send to KSC info that patch was installed
                            new ReportSuccessfulPatchInstallation(),

                            new KillUserImpersonationContextHolderProcess(),
                        })
        {
        }
    }
}
