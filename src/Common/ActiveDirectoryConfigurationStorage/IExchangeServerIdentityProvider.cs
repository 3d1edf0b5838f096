/*
 * Supplies the identifier that puts per-server subsets in their own CN level.
 */
namespace Common.ActiveDirectoryConfigurationStorage
{
    public interface IExchangeServerIdentityProvider
    {
        string ServerIdentifier { get; }
    }
}
