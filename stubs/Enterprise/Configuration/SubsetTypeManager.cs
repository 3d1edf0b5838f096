// Stand-in for the maker's platform (Enterprise.Configuration): the subset type manager, which makes subset objects.
using System;

namespace Enterprise.Configuration
{
    public interface IObjectCreator
    {
        T CreateObject<T>();
    }

    public interface ISubsetTypeManager : IObjectCreator
    {
    }

    public class SubsetTypeManager : ISubsetTypeManager
    {
        public T CreateObject<T>()
        {
            throw new NotImplementedException();
        }
    }
}
