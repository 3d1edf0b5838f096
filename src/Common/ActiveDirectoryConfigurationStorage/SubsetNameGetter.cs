/*
 * Names a subset by joining its type's short name and the product version with an underscore, so
 * type Scan with version X gives Scan_X. Because Type.Name omits the namespace, same-named types
 * share a subset name.
 */
using System;
using Enterprise.Configuration.SubsetTraits;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class SubsetNameGetter : ISubsetNameGetter
    {
        private readonly string _productVersion;

        public SubsetNameGetter(ISubsetDescriptionProvider subsetDescriptionProvider, string productVersion)
        {
            _productVersion = productVersion;
        }

        public string GetSubsetName(Type subsetType)
        {
            return subsetType.Name + "_" + _productVersion;
        }
    }
}
