// Stand-in for the maker's platform (Enterprise.Configuration.Storage): subset storage interfaces and the storage of serialized subsets.
using System;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Configuration.Persistence;

namespace Enterprise.Configuration.Storage
{
    public interface ISubsetTypeUnawareStorageFactory
    {
        ISubsetStorage CreateSubsetStorage(Type subsetType);
    }

    public interface ISubsetStorageFactory : ISubsetTypeUnawareStorageFactory
    {
    }

    public interface ISubsetStorage
    {
        T Load<T>(Func<T> createDefault);

        void Save<T>(T subset);
    }

    public interface ISubsetContainerManager
    {
        IDirectoryEntry OpenOrCreate(string distinguishedName, string objectClass);
    }

    public interface ICryptographyCodecProvider
    {
    }

    public interface IConfigurationLoggingAspect
    {
    }

    public sealed class SubsetStorage : ISubsetStorage
    {
        private readonly ISubsetSerializer _serializer;
        private readonly Func<string> _read;
        private readonly Action<string> _write;

        public SubsetStorage(ISubsetSerializer serializer, Func<string> read, Action<string> write)
        {
            _serializer = serializer;
            _read = read;
            _write = write;
        }

        public T Load<T>(Func<T> createDefault)
        {
            var data = _read();
            return data == null ? createDefault() : (T)_serializer.Deserialize(data);
        }

        public void Save<T>(T subset) => _write(_serializer.Serialize(subset));
    }
}
