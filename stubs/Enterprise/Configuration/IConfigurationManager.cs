// Stand-in for the maker's platform (Enterprise.Configuration): configuration loader and manager interfaces.
using System;

namespace Enterprise.Configuration
{
    public interface IConfigurationLoader
    {
        T Load<T>();
    }

    public interface IConfigurationManager : IConfigurationLoader
    {
        void Save<T>(T subset);

        void Modify<T>(Action<T> modification);
    }
}
