/*
 * Works out whether the SQL Server named in the session runs on another computer and presets the
 * service account choice from that answer, then marks the action as executed.
 */
using System;
using Enterprise.Common;
using Enterprise.Common.Network;
using Enterprise.Installation.CustomActions;
using Enterprise.Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.Actions
{
	public class IsRemoteSqlServerAction : ExchangeCustomActionBase
	{
		public IsRemoteSqlServerAction(IRenviliaInstallerEnvironment installerEnvironment)
			: base(installerEnvironment)
		{
		}

		protected override ActionResult ExecuteAction()
		{
		    string serverName;
			// A name with no extractable server part is treated as local, so the account type
			// stays changeable.
			if (SessionManager.SqlServerName.TryGetServerNameFromSqlServerName(out serverName))
			{
				SessionManager.IsChangeAccountUserTypeDisabled = (InstallerBool)!IsLocalComputer(serverName);
			}
			else
			{
				SessionManager.IsChangeAccountUserTypeDisabled = (InstallerBool)false;
			}

		    // A remote server yields a disabled choice with NetworkService; a local or unparsable
		    // name yields Custom.
		    SessionManager.ServiceAccountTypeFromUi = (bool)SessionManager.IsChangeAccountUserTypeDisabled
		                                                  ? ServiceAccountType.NetworkService
		                                                  : ServiceAccountType.Custom;
		    SessionManager.IsRemoteSqlServerActionExecuted = (InstallerBool)true;

			return ActionResult.Success;
		}

        /// <summary>
        /// Matches a local alias, the short machine name or the fully qualified machine name,
        /// ignoring case.
        /// </summary>
        private static bool IsLocalComputer(string computerName)
		{
            return computerName.IsLocalServerNameAlias()
				   || StringComparer.InvariantCultureIgnoreCase.Equals(computerName, Environment.MachineName)
				   || StringComparer.InvariantCultureIgnoreCase.Equals(computerName, HostAndDomainEnvironment.FullMachineName);
		}
	}
}
