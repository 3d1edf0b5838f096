// Stand-in for the maker's platform (Enterprise.Configuration.SubsetTraits): subset descriptions and their traits.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Enterprise.Configuration.SubsetTraits
{
    public sealed class SubsetDescription
    {
        public SubsetDescription(Type type, params Type[] traits)
        {
            Type = type;
            Traits = traits;
        }

        public Type Type { get; }

        public Type[] Traits { get; }
    }

    public interface ISubsetDescriptionProvider
    {
        IEnumerable<SubsetDescription> WhereHasTrait<TTrait>();
    }

    public sealed class RegistrySubsetTrait
    {
    }

    public static class TraitsHelper
    {
        // Every trait is an object: the subsets that have any trait.
        public static IEnumerable<Type> SubsetTypes(ISubsetDescriptionProvider subsetDescriptionProvider)
            => subsetDescriptionProvider.WhereHasTrait<object>().Select(description => description.Type);

        public static bool HasTrait<TTrait>(this ISubsetDescriptionProvider subsetDescriptionProvider, Type subsetType)
            => subsetDescriptionProvider.WhereHasTrait<TTrait>().Any(description => description.Type == subsetType);
    }
}
