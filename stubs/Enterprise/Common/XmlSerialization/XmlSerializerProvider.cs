// Stand-in for the maker's platform (Enterprise.Common.XmlSerialization): XML serializers by type.
using System;
using System.Collections.Concurrent;
using System.Xml.Serialization;

namespace Enterprise.Common.XmlSerialization
{
    public interface IXmlSerializerProvider
    {
        XmlSerializer GetSerializer(Type type);
    }

    public sealed class XmlSerializerProvider : IXmlSerializerProvider
    {
        private readonly ConcurrentDictionary<Type, XmlSerializer> _serializers = new ConcurrentDictionary<Type, XmlSerializer>();

        public XmlSerializer GetSerializer(Type type) => _serializers.GetOrAdd(type, t => new XmlSerializer(t));
    }
}
