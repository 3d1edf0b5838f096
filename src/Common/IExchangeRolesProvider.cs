/*
 * Read-only flags telling whether each of three Exchange roles is configured.
 */
namespace Common
{
    public interface IExchangeRolesProvider
    {
        bool IsEdgeTransportRoleExist { get; }

        bool IsHubTransportRoleExist { get; }

        bool IsMailboxRoleExist { get; }
    }
}
