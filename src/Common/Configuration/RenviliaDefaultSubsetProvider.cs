/*
 * Supplies default subsets for two types: an installation identity holding a freshly generated
 * GUID, and a global product version set to "0.0". Every other type gets null. The subset type
 * manager creates each instance, and reflection sets its single property.
 */
using System;
using Configuration.SecurityForExchange;
using Enterprise.Common.Localizing;
using Enterprise.Configuration;
using Enterprise.Configuration.Loader;
using Enterprise.Configuration.Subsets.Updates;

namespace Common.Configuration
{
    public sealed class RenviliaDefaultSubsetProvider : ISubsetsProvider
    {
        private readonly ISubsetTypeManager _subsetTypeManager;

        public RenviliaDefaultSubsetProvider(ISubsetTypeManager subsetTypeManager, IResourceProvider englishResourceProvider)
            => _subsetTypeManager = subsetTypeManager;

        /// <summary>
        /// Guid.NewGuid runs on each call, so two requests for the identity subset give different
        /// identifiers.
        /// </summary>
        public object GetSubset(Type subsetType)
            => subsetType == typeof(IInstallationIdentitySubset) ? Create(subsetType, nameof(IInstallationIdentitySubset.InstallationIdentifier), Guid.NewGuid())
            : subsetType == typeof(IProductVersionSubsetGlobal) ? Create(subsetType, nameof(IProductVersionSubsetGlobal.ProductVersion), "0.0")
            : null;

        private object Create(Type subsetType, string property, object value)
        {
            var subset = _subsetTypeManager.CreateObject(subsetType);
            // GetProperty searches the runtime type by name; the names come from nameof, so
            // renaming the interface property updates them too.
            subset.GetType().GetProperty(property).SetValue(subset, value);
            return subset;
        }
    }
}
