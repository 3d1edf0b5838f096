// Stand-in for the maker's platform (Enterprise.Installation.CustomActions): the deferred actions' properties as CustomActionData.
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Enterprise.Installation.CustomActions
{
    public static class ActionPropertiesSerializer
    {
        public static string Serialize<T>(T properties)
        {
            var writer = new StringWriter();
            using (var xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new DataContractSerializer(typeof(T)).WriteObject(xmlWriter, properties);
            }
            return writer.ToString();
        }

        public static T Deserialize<T>(string data) => (T)new DataContractSerializer(typeof(T)).ReadObject(XmlReader.Create(new StringReader(data)));
    }
}
