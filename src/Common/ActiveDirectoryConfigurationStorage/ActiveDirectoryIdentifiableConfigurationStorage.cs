/*
 * Stores one serialized subset as a string in the msDS-Settings attribute of a directory object at
 * a computed distinguished name. Load and Save go through a SubsetStorage that is built from the
 * serializer and the Read and Write callbacks. Read returns null when the object or the attribute
 * is missing. Write creates the object with class msDS-App-Configuration through the container
 * manager when needed, then sets the attribute and commits it.
 */
using System;
using System.Linq;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Configuration.Storage;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class ActiveDirectoryIdentifiableConfigurationStorage : ISubsetStorage
    {
        private const string SettingsAttribute = "msDS-Settings";

        private readonly CommonActiveDirectoryStorageParameters _commonParameters;
        private readonly ActiveDirectoryConfigurationStorageParameters _storageParameters;
        private readonly string _serverIdentifier;

        public ActiveDirectoryIdentifiableConfigurationStorage(
            CommonActiveDirectoryStorageParameters commonParameters,
            ActiveDirectoryConfigurationStorageParameters storageParameters,
            string serverIdentifier)
        {
            _commonParameters = commonParameters;
            _storageParameters = storageParameters;
            _serverIdentifier = serverIdentifier;
        }

        // CN=<subset name>[,CN=<server identifier>] under the global container; no identifier: a global subset.
        private string DistinguishedName => "CN=" + _commonParameters.SubsetNameGetter.GetSubsetName(_storageParameters.SubsetType) + ","
            + (_serverIdentifier == null ? string.Empty : "CN=" + _serverIdentifier + ",")
            + _commonParameters.WellKnownActiveDirectoryPathsProvider.GlobalContainer;

        /// <summary>
        /// A new SubsetStorage is built on each access rather than kept in a field.
        /// </summary>
        private SubsetStorage Storage => new SubsetStorage(_storageParameters.SubsetSerializer, Read, Write);

        public T Load<T>(Func<T> createDefault) => Storage.Load(createDefault);

        public void Save<T>(T subset) => Storage.Save(subset);

        /// <summary>
        /// DeleteTree removes the object together with everything under it; if the object does not
        /// exist, Open returns null and nothing happens.
        /// </summary>
        public void Remove()
        {
            using (var entry = Open())
            {
                entry?.DeleteTree();
            }
        }

        /// <summary>
        /// For example, with SubsetNameGetter, type Scan, productVersion X and identifier SRV1, the
        /// path points at CN=Scan_X,CN=SRV1 under the global container. The existence check turns a
        /// missing object into null, which Read and Remove handle with null-conditional access.
        /// </summary>
        private IDirectoryEntry Open()
        {
            var ldapPath = DistinguishedName.ToLdapPath();
            return _commonParameters.DirectoryEntryFactory.DoesDirectoryEntryExist(ldapPath) ? _commonParameters.DirectoryEntryFactory.CreateDirectoryEntry(ldapPath) : null;
        }

        private string Read()
        {
            using (var entry = Open())
            {
                // Only the first value is read; the result is null when the object is missing or
                // the attribute has no values.
                return entry?.Properties[SettingsAttribute].Values.FirstOrDefault()?.GetString();
            }
        }

        private void Write(string data)
        {
            // OpenOrCreate lets the first Save succeed when no object exists yet.
            using (var entry = _commonParameters.SubsetContainerManager.OpenOrCreate(DistinguishedName, "msDS-App-Configuration"))
            {
                entry.SetValues(SettingsAttribute, data);
                entry.CommitChanges();
            }
        }
    }
}
