/*
 * Grants Exchange's ApplicationImpersonation role to the watchdog security group during install,
 * upgrade or repair of the antivirus mailbox feature. Initialize picks the Exchange PowerShell
 * version that both scripts then run under, so it must be called before ExecuteAction.
 * ExecuteAction first resolves the account to check: the host name for NetworkService or
 * LocalSystem, otherwise the service account name. It then asks Exchange whether that account
 * already holds a regular ApplicationImpersonation assignment. Only when the answer is not "True"
 * does it create the RENVILIA_IMPERSONATION assignment for the group; a failed creation surfaces
 * as a localized error.
 */
using System;
using System.Net;
using Common.ActiveDirectory;
using Common.Helpers;
using Common.PowerShell;
using Enterprise.Common;
using Enterprise.Common.ExtensionAlgorithms;
using Enterprise.Common.Helpers.FlaggedEnum;

using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;
using Enterprise.Installation.CustomActions;
using Enterprise.Installation.CustomActions.Actions;
using Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;
using Configuration.SecurityForExchange;

namespace Installation.CustomActions.ActionSteps
{
    /// <summary>
    /// Represents action step for adding Exchange impersonation role to Watchdog service account
    /// </summary>
    public sealed class AddUserImpersonationExchangeRights : RenviliaActionStepBase
    {
        /// <summary>
        /// Set only by Initialize and read by both PowerShell scripts; it stays at its default
        /// value until Initialize runs.
        /// </summary>
        private PowershellVersion _powerShellVersion;

        ///<summary>
        /// Gets a value indicating whether this instance should execute.
        ///</summary>
        ///<returns>
        ///<c>true</c> if this instance should execute; otherwise, <c>false</c>.
        ///</returns>
        public override bool ShouldExecute
        {
            get
            {
                // Only Exchange 2010 passes this test; a BVT session can stand in for it in the
                // final condition.
                var isExchange2010X64 = Properties.ExchangeServerVersionAndRoles.Version == MicrosoftExchangeVersion.MicrosoftExchange2010;

                var isAntivirusMail = Properties.InstallingFeatures.IsFlagSet(RenviliaFeatures.AntivirusMailbox);

                // SF_14023 - we shouldn't impersonate during force install by task.
                // In such case MSI is being executed under localsystem account so impersonation is not required

                var isNotForceInstall = !ActionStepEnvironment.InstallerEnvironment.ForceInstallServer;

                // All four parts must hold: not a forced install, Exchange 2010 or a BVT session,
                // the antivirus mailbox feature being installed, and an install, upgrade or repair
                // operation.
                return isNotForceInstall && (isExchange2010X64 || Properties.IsInBvtSession) && isAntivirusMail && IsInstallOrUpgradeOrRepair;
            }
        }

        public override void Initialize(AggregatedActionStepEnvironment<IRenviliaInstallerEnvironment, RenviliaActionProperties> environment)
        {
            base.Initialize(environment);
            // Exchange 2010 uses PowerShell V2; every other version falls back to V1.
            _powerShellVersion = Properties.ExchangeServerVersionAndRoles.Version == MicrosoftExchangeVersion.MicrosoftExchange2010 ? PowershellVersion.V2 : PowershellVersion.V1;
        }

        /// <summary>
        /// Executes action step.
        /// </summary>
        /// <returns>Action result.</returns>
        public override ActionResult ExecuteAction()
        {
            Log(string.Format("Service Account: {0}", Properties.ServiceAccount), EventSeverity.Debug);
            // A check that throws is logged and reported as false, so a failed check leads on to
            // creating the assignment rather than stopping the step.
            if (IsImpersonationApplied(InstallerEnvironment.Logger, GetUserNameForPsScript()))
            {
                return ActionResult.Success;
            }

            var powerShellScript = new ExchangePowerShellScript(InstallerEnvironment.Logger, _powerShellVersion);
            var watchdogGroupName = ActionStepEnvironment.InstallerEnvironment.DirectoryEntryFactory.GetWatchdogGroupDistinguishedName();
            // The group's distinguished name is quoted as a single-quoted literal, so spaces or
            // quotes in it cannot split the command.
            string script = "New-ManagementRoleAssignment -Name \"RENVILIA_IMPERSONATION\" -Role ApplicationImpersonation -SecurityGroup " + QuotePowerShellLiteral(watchdogGroupName);
            try
            {
                powerShellScript.Run(script);
            }
            catch (PowerShellScriptExecutionException e)
            {
                // The original script exception is kept as the inner exception; other exception
                // types pass through unchanged.
                throw new HumanReadableException(ResourcesStringsResourceProviderHelper.GetString_Installation_AddImpersonationRightsFailed(ResourceProvider, "Renvilia Watchdog Service"), e);
            }
            return ActionResult.Success;
        }

        private string GetUserNameForPsScript()
        {
            var hostName = Dns.GetHostName();
            // Only a host named exactly "DC" gets a trailing "$"; any other host name is used
            // unchanged.
            if (hostName == "DC")
            {
                hostName += "$";
            }
            // On a fresh install the account comes from the installer properties; on upgrade or
            // repair it is read from the resource provider instead.
            if (IsInstall)
            {
                if (Properties.ServiceAccount.AccountType == ServiceAccountType.NetworkService)
                {
                    return hostName;
                }

                return Properties.ServiceAccount.GetSamCompatibleName();
            }
            var serviceAccount = ActionStepEnvironment.InstallerEnvironment.ResourceProvider.GetServiceAccount();
            // A stored account of "LocalSystem", compared case-insensitively, is replaced by the
            // host name; any other value is returned as stored.
            return !CommonAlgorithms.EqualsIgnoreCase(serviceAccount, @"LocalSystem") ? serviceAccount : hostName;
        }

        private bool IsImpersonationApplied(IComponentLogger logger, string roleAssignee)
        {
            var powerShellScript = new ExchangePowerShellScript(logger, _powerShellVersion);
            // Only assignments with the Regular delegation type count. The array cast gives False
            // when no assignment matches and True when any does.
            string script = "[boolean]@(Get-ManagementRoleAssignment -Role ApplicationImpersonation -RoleAssignee " + QuotePowerShellLiteral(roleAssignee) + " | Where { $_.RoleAssignmentDelegationType -eq \"Regular\"})";
            try
            {
                string result = powerShellScript.Run(script);
                // The output is trimmed and compared ignoring case, so "True" with a trailing
                // newline still counts as applied.
                if (result.Trim().Equals("True", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            catch (PowerShellScriptExecutionException e)
            {
                logger.WriteError(ExceptionHandling.ConvertToString(e));
            }

            return false;
        }

        private static string QuotePowerShellLiteral(string value)
        {
            // Wraps the value in single quotes and doubles every embedded quote, so a'b becomes
            // 'a''b'. A null value becomes ''.
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }
    }
}
