// Stand-in for the maker's platform (Enterprise.Configuration.SubsetTraits): subset descriptions and their traits.
using System;
using System.Collections.Generic;

namespace Enterprise.Configuration.SubsetTraits
{
    public sealed class SubsetDescription
    {
        public SubsetDescription(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }

    public interface ISubsetDescriptionProvider
    {
        IEnumerable<SubsetDescription> WhereHasTrait<TTrait>();
    }

    public static class TraitsHelper
    {
        public static IEnumerable<Type> SubsetTypes(ISubsetDescriptionProvider subsetDescriptionProvider)
        {
            throw new NotImplementedException();
        }
    }
}
