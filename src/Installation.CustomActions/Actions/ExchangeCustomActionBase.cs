/*
 * Base for the Exchange-side custom actions: fixes the session manager and environment types and
 * passes ReturnActionErrorOnException to the base as its error-handling mode.
 */
using Enterprise.Installation.CustomActions.Actions;

namespace Installation.CustomActions.Actions
{
    public abstract class ExchangeCustomActionBase : InstallationCustomActionBase<SessionManager, IRenviliaInstallerEnvironment>
    {
        protected ExchangeCustomActionBase(IRenviliaInstallerEnvironment installerEnvironment) : base(installerEnvironment, ErrorHandlingMode.ReturnActionErrorOnException)
        {
        }
    }
}
