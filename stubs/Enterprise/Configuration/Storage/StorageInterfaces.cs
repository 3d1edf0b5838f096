// Stand-in for the maker's platform (Enterprise.Configuration.Storage): subset storage interfaces.
using System;

namespace Enterprise.Configuration.Storage
{
    public interface ISubsetStorageFactory
    {
    }

    public interface ISubsetStorage
    {
        T Load<T>(Func<T> createDefault);
    }

    public interface ISubsetTypeUnawareStorageFactory
    {
        ISubsetStorage CreateSubsetStorage(Type subsetType);
    }

    public interface ISubsetContainerManager
    {
    }

    public interface ICryptographyCodecProvider
    {
    }

    public interface IConfigurationLoggingAspect
    {
    }
}
