// Stand-in for the maker's platform (Enterprise.Configuration.Persistence): XML serializers of subsets.
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Enterprise.Common.XmlSerialization;

namespace Enterprise.Configuration.Persistence
{
    public interface IXmlSubsetSerializerProvider
    {
        ISubsetSerializer CreateSubsetSerializer(Type subsetType);
    }

    public interface ISubsetSerializer
    {
        string Serialize(object subset);

        object Deserialize(string data);
    }

    public sealed class XmlSubsetSerializerProvider : IXmlSubsetSerializerProvider
    {
        private readonly ISubsetTypeManager _subsetTypeManager;

        public XmlSubsetSerializerProvider(ISubsetTypeManager subsetTypeManager, IXmlSerializerProvider xmlSerializerProvider)
            => _subsetTypeManager = subsetTypeManager;

        public ISubsetSerializer CreateSubsetSerializer(Type subsetType)
            => new Serializer { SubsetType = subsetType, TypeManager = _subsetTypeManager };

        private sealed class Serializer : ISubsetSerializer
        {
            public Type SubsetType;
            public ISubsetTypeManager TypeManager;

            public string Serialize(object subset) => Write(SubsetType.Name, SubsetType, subset).ToString(SaveOptions.DisableFormatting);

            public object Deserialize(string data) => Read(XElement.Parse(data), SubsetType, null);

            private static XElement Write(string name, Type type, object value)
            {
                var itemType = SubsetTypeManager.GetItemType(type);
                return itemType != null
                    ? new XElement(name, ((IEnumerable)value).Cast<object>().Select(item => Write(itemType.Name, itemType, item)))
                    : type.IsInterface
                        ? new XElement(
                            name,
                            from property in SubsetTypeManager.GetProperties(type)
                            let propertyValue = property.GetValue(value)
                            where propertyValue != null
                            select Write(property.Name, property.PropertyType, propertyValue))
                        : new XElement(name, TypeDescriptor.GetConverter(type).ConvertToInvariantString(value));
            }

            private object Read(XElement element, Type type, object value)
            {
                var itemType = SubsetTypeManager.GetItemType(type);
                if (itemType != null)
                {
                    foreach (var item in element.Elements())
                    {
                        ((IList)value).Add(Read(item, itemType, null));
                    }
                    return value;
                }

                if (!type.IsInterface)
                {
                    return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(element.Value);
                }

                value = value ?? TypeManager.CreateObject(type);
                foreach (var property in SubsetTypeManager.GetProperties(type).Where(p => element.Element(p.Name) != null))
                {
                    var current = property.GetValue(value);
                    var read = Read(element.Element(property.Name), property.PropertyType, current);
                    if (read != current)
                    {
                        value.GetType().GetProperty(property.Name).SetValue(value, read);
                    }
                }
                return value;
            }
        }
    }
}
