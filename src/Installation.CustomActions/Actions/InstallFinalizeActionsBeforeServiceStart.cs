/*
 * Assembles the finalizing install action as one aggregated action. Its step list covers, in
 * order, the event log, stored installation and deployment identity, security groups and
 * access-rights caches, Active Directory objects and subset upgrades, and database configuration
 * and schema upgrades. It continues with the SQL database and tables, performance counters, the
 * console link and removal of moved assemblies. It ends by enabling, checking and starting the
 * watchdog service and then copying the installation log. All behaviour lives in the listed steps
 * and in RenviliaAggregatedAction; this class only decides which steps exist and where each sits
 * in the array.
 */
using Enterprise.Common.Logging;
using Enterprise.Installation.CustomActions;
using Enterprise.Installation.CustomActions.ActionSteps;
using Enterprise.Common.Helpers;
using Installation.CustomActions.ActionSteps;
using Installation.CustomActions.ActionSteps.UpgradeOnly;

namespace Installation.CustomActions.Actions
{
    /// <summary>
    /// Sealed, with no members besides the constructor, so changing this sequence means editing the
    /// array passed to the base.
    /// </summary>
    public sealed class InstallFinalizeActionsBeforeServiceStart : RenviliaAggregatedAction
    {
        /// <summary>
        /// Position in the array is the only ordering signal. The installing user's AD rights are
        /// set before AD objects are created and existing subsets are touched. The Exchange
        /// impersonation rights, store-admin check and free-port check sit directly before
        /// StartWatchdogServiceActionStep. The log copy is the last entry, after every other step.
        /// </summary>
        public InstallFinalizeActionsBeforeServiceStart(IRenviliaInstallerEnvironment installerEnvironment)
            : base(installerEnvironment, new IAggregatedActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties>[]
                                        {
                                            // Set up configuration and databases
                                            new CreateWindowsEventLogActionStep(),
                                            new SaveInstallationIdActionStep(), 
                                            new SaveDeploymentInformationActionStep(),
                                            new RegisterRenviliaSecurityGroupsActionStep(),
                                            new ResetAccessRightsCacheForWatchdogAccountActionStep(),
                                            new ResetAccessRightsCacheForInstallingUserActionStep(),
                                            new SetAdAccessRightsToInstallingUser(),
                                            new CreateActiveDirectoryObjectsActionStep(),
                                            new SetAdAccessRightsToExistingSubsetsActionStep(),
                                            new UpgradeSubsetsActionStep(),
                                            new CreateBackendDatabasesConfigurationActionStep(),
                                            new InitializeSubsetPermissionsActionStep(),
                                            // we need to update metadata tables (and to reset password) before updating a payload schema,
                                            // because KSC server restarts Watchdog service after payload update.
                                            new UpgradeMetadataTablesActionStep(),
                                            new UpgradePayloadSchemasActionStep(),
                                            new CreateSqlDatabaseActionStep(),
                                            new CreateDatabaseTablesActionStep(),
                                            // Set up installed features (except for Administration Console)
                                            new RegisterPerformanceCountersActionStep(),
                                            // Create link to administration console 
                                            new AdminConsoleRegistrationActionStep(),
                                            // Delete files, that were marked for moving in DuplicatedAssemblyVersionConflictFileMover
                                            new DeleteMovedAssembliesForUpgradeActionStep(),
                                            // Enable watchdog service
                                            new EnableWatchdogServiceActionStep(),
                                            new AddUserImpersonationExchangeRights(),
                                            new CheckRenviliaWatchdogServiceAccountHasExchangeStoreAdminRight(),
                                            new RenviliaCheckServicePortIsFreeActionStep(),
                                            new StartWatchdogServiceActionStep(),
                                            new CopyInstallationLogActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties>()
                                        })
        {
        }
    }
}
