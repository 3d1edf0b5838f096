// Stand-in for the maker's platform (Enterprise.Configuration.Persistence): XML serializers of subsets.
using System;
using Enterprise.Common.XmlSerialization;

namespace Enterprise.Configuration.Persistence
{
    public interface IXmlSubsetSerializerProvider
    {
    }

    public interface ISubsetSerializer
    {
    }

    public sealed class XmlSubsetSerializerProvider : IXmlSubsetSerializerProvider
    {
        private readonly ISubsetTypeManager _subsetTypeManager;
        private readonly IXmlSerializerProvider _xmlSerializerProvider;

        public XmlSubsetSerializerProvider(ISubsetTypeManager subsetTypeManager, IXmlSerializerProvider xmlSerializerProvider)
        {
            _subsetTypeManager = subsetTypeManager;
            _xmlSerializerProvider = xmlSerializerProvider;
        }

        public ISubsetSerializer CreateSubsetSerializer(Type subsetType)
        {
            throw new NotImplementedException();
        }
    }
}
