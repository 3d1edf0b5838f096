namespace Configuration.SecurityForExchange.Profiles
{
    public interface IProfileSettings
    {
        string Name { get; }
    }
}
