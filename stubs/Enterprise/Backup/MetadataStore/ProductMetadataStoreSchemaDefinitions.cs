// Stand-in for the maker's platform (Enterprise.Backup.MetadataStore): the metadata store's schema script.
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

        public string DatabaseCreationScript => @"CREATE TABLE MetadataObjects (Id UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, ObjectType NVARCHAR(256) NOT NULL, Metadata NTEXT NULL);
CREATE TABLE PayloadSchemas (Name NVARCHAR(128) NOT NULL PRIMARY KEY, SchemaText NTEXT NOT NULL);";
    }
}
