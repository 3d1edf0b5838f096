// Stand-in for the maker's platform (Enterprise.Backup.MetadataStore): the metadata store's schema script.
using System;
using Enterprise.Common.XmlSerialization;

namespace Enterprise.Backup.MetadataStore
{
    public sealed class ProductMetadataStoreSchemaDefinitions
    {
        private readonly IXmlSerializerProvider _xmlSerializerProvider;

        public ProductMetadataStoreSchemaDefinitions(IXmlSerializerProvider xmlSerializerProvider)
        {
            _xmlSerializerProvider = xmlSerializerProvider;
        }

        public string DatabaseCreationScript
        {
            get { throw new NotImplementedException(); }
        }
    }
}
