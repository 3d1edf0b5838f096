/*
 * Registers service principal names for the service account by running setspn.exe twice, once for
 * the NetBIOS machine name and once for the DNS host name. It is skipped when the server install
 * is forced, and reported as not executed on an Edge Transport server without Active Directory.
 * Each run has a 30-second limit. A timeout, a permission failure or another nonzero exit is shown
 * as a warning and logged. A duplicate SPN is only logged. In all these cases the action still
 * returns Success.
 */
using Common.Helpers;
using Configuration.Authorization;
using Configuration.SecurityForExchange;
using Enterprise.Common;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.ExtensionAlgorithms;
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;
using Enterprise.Common.ProcessUtils;
using Enterprise.Installation.CustomActions;
using Enterprise.Installation.CustomActions.Actions;
using Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;
using System;
using System.Net;

namespace Installation.CustomActions.Actions
{
    public sealed class CreateServicePrincipalNameAction : ExchangeCustomActionBase
    {
        private const string UtilityName = "setspn.exe";

        public CreateServicePrincipalNameAction(IRenviliaInstallerEnvironment installerEnvironment)
            : base(installerEnvironment)
        {

        }

        protected override ActionResult ExecuteAction()
        {
            if (InstallerEnvironment.ForceInstallServer)
            {
                return ActionResult.Success;
            }

            // An Edge Transport server that cannot reach Active Directory gets NotExecuted instead
            // of a failed setspn call.
            if(InstallerEnvironment.ExchangeRolesProvider.IsEdgeTransportRoleExist 
                && !InstallerEnvironment.ActiveDirectoryPartitionResolver.IsActiveDirectoryAvailable)
            {
                InstallerEnvironment.Logger.WriteInformation("Skipping CreateServicePrincipalNameAction as Edge is not in domain");
                return ActionResult.NotExecuted;
            }

            string accountName = GetAccountName();
            SetServicePrincipalName(accountName, Environment.MachineName);
            // The host name returned by DNS resolution gets its own SPN next to the short machine
            // name.
            SetServicePrincipalName(accountName, Dns.GetHostEntry(Dns.GetHostName()).HostName);
            return ActionResult.Success;
        }

        private string GetAccountName()
        {
            // On a fresh install the account comes from the session; otherwise the account already
            // configured for the installed service is used.
            if (GetInstallationMode() == InstallationMode.Install)
            {
                return SessionManager.ServiceAccount.GetSamCompatibleName();
            }

            string serviceAccount = ServiceAccountHelper.GetServiceAccount(InstallerEnvironment.ResourceProvider);

            // A service running as LocalSystem authenticates as the computer account, so the SPN
            // is bound to the machine name instead.
            if (serviceAccount.EqualsIgnoreCase("LocalSystem"))
            {
                return Environment.MachineName;
            }

            return serviceAccount;
        }

        private void SetServicePrincipalName(string accountName, string serverName)
        {
            string parameters = GetParameters(accountName, serverName);
            // Waits at most 30 seconds for setspn to finish.
            ConsoleProcessExecutionResult processExecutionResult = ProcessUtils.ExecuteConsoleProcess(UtilityName, parameters, TimeSpan.FromSeconds(30), 65536);

            // A timed-out run is reported, and its output and exit code are not inspected.
            if(processExecutionResult.Timeouted)
            {
                string timeoutMessage = EnterpriseResourcesStringsResourceProviderHelper.GetString_Installation_SetspnTimeout(InstallerEnvironment.ResourceProvider, accountName, serverName);
                ProcessError(timeoutMessage);
                return;
            }

            InstallerEnvironment.Logger.WriteInformation(processExecutionResult.Output);
            // Output is logged before the exit-code check, so every completed run leaves a trace;
            // exit code zero means nothing more to do.
            if (processExecutionResult.ExitCode == 0)
            {
                return;
            }

            string errorString;
            // A duplicate SPN reported in standard output is only logged as a warning and never
            // shown to the user.
            if (processExecutionResult.Output.Contains("Duplicate SPN found"))
            {
                InstallerEnvironment.Logger.WriteWarning(EnterpriseResourcesStringsResourceProviderHelper.GetString_Installation_SetspnDuplicateFound(InstallerEnvironment.ResourceProvider));
                return;
            }
            // A permission failure is detected in the error stream and gets its own message; any
            // other failure message includes the raw error output.
            if (processExecutionResult.ErrorOutput.Contains("Insufficient access rights"))
            {
                errorString = EnterpriseResourcesStringsResourceProviderHelper.GetString_Installation_SetspnNotEnoughPermissions(InstallerEnvironment.ResourceProvider, accountName, serverName);
            }
            else
            {
                errorString = EnterpriseResourcesStringsResourceProviderHelper.GetString_Installation_SetspnCommonError(InstallerEnvironment.ResourceProvider, accountName, serverName, processExecutionResult.ErrorOutput);
            }
            ProcessError(errorString);
        }

        /// <summary>
        /// Errors are shown with a warning icon and logged, but they never change the action's
        /// result.
        /// </summary>
        private void ProcessError(string errorString)
        {
            InstallerEnvironment.UserInteractionPerformer.InformUser(errorString, InstallerMessageBoxIcon.Warning);
            InstallerEnvironment.Logger.WriteError(errorString);
        }

        private static string GetParameters(string accountName, string serverName)
        {
            // Produces arguments such as -S "RENVILIA/SERVER01" "DOMAIN\svc".
            string serviceName = "RENVILIA/" + serverName;
            return String.Format("-S {0} {1}", QuoteArgument(serviceName), QuoteArgument(accountName));
        }

        private static string QuoteArgument(string value)
        {
            // Embedded quotes are removed rather than escaped, and null becomes "", so each value
            // stays one quoted argument; for example, a"b becomes "ab".
            return "\"" + (value ?? String.Empty).Replace("\"", String.Empty) + "\"";
        }
    }
}
