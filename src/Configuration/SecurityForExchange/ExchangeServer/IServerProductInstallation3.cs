/*
 * Empty interface with no members, so implementers take on no required behavior.
 */
namespace Configuration.SecurityForExchange.ExchangeServer
{
    public interface IServerProductInstallation3
    {
    }
}
