/*
 * Common base for the product's action steps. It binds the aggregated step to the product
 * installer environment and properties, turns impersonation on by default, and adds an
 * administrator-role check and a way to obtain database maintenance credentials.
 */
using System.Security.Principal;
using Common.ActiveDirectoryConfigurationStorage;
using Enterprise.Common;
using Enterprise.Installation.CustomActions;
using Installation.CustomActions.Actions;

namespace Installation.CustomActions.ActionSteps
{
    public class RenviliaActionStepBase : AggregatedActionStepBase<IRenviliaInstallerEnvironment, RenviliaActionProperties>, IImpersonationAwareActionStep
    {
        /// <summary>
        /// Derived steps that change machine-wide state, such as HKLM keys, services or counters,
        /// override this to return false.
        /// </summary>
        public virtual bool Impersonate { get { return true; } }

        /// <summary>
        /// A forced server install or an existing Edge transport role returns true without running
        /// the role check. Otherwise the installing user's SID is checked for ProductAdministrator
        /// membership.
        /// </summary>
        protected bool IsInstallingByProductAdministrator()
        {
            if (Properties.DoForceInstallServer || InstallerEnvironment.ExchangeRolesProvider.IsEdgeTransportRoleExist)
            {
                return true;
            }

            return InstallerEnvironment.CreateDomainUserMemberOfUserRoleChecker().IsUserMemberOfRole(new SecurityIdentifier(Properties.InstallingUserSid), UserRole.ProductAdministrator);
        }

        protected Credentials GetCredentialsForDatabaseMaintenance()
        {
            // The stored connection data is combined with the environment's cryptography codec to
            // produce the credentials.
            return Properties.ConnectionDataForDatabaseCreation.GetCredentialsForDatabaseMaintenance(InstallerEnvironment.CryptographyCodec);
        }
    }
}
