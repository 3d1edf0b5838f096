/*
 * Declares the single event type that the storage logger is typed with.
 */
namespace Common.ActiveDirectoryConfigurationStorage
{
    public enum ActiveDirectoryStorageLoggerEvents
    {
        StorageError
    }
}
