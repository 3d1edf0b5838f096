namespace Configuration.SecurityForExchange.ExchangeServer
{
    public interface IServerProductInstallationList3
    {
        IServerInstallationSet GetServerByIdentifier(string serverIdentifier);
    }
}
