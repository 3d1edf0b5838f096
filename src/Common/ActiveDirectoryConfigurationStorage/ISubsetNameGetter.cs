namespace Common.ActiveDirectoryConfigurationStorage
{
    public interface ISubsetNameGetter
    {
    }
}
