// Stand-in for the maker's platform (Enterprise.Common.RegistryTools): registry key checks and serialization.
using System.Linq;
using System.Xml.Linq;
using Enterprise.Common.XmlSerialization;
using Microsoft.Win32;

namespace Enterprise.Common.RegistryTools
{
    public static class RegistryKeyExtensions
    {
        public static bool KeyExists(this RegistryKey root, string keyPath)
        {
            using (var key = root.OpenSubKey(keyPath.TrimEnd('\\'), false))
            {
                return key != null;
            }
        }
    }

    public sealed class RegistrySerializer
    {
        public RegistrySerializer(IXmlSerializerProvider xmlSerializerProvider)
        { }

        public string SerializeRegistry(string keyPath, RegistryKey root)
        {
            using (var key = root.OpenSubKey(keyPath, false))
            {
                return key == null ? string.Empty : ToXml(key).ToString();
            }
        }

        private static XElement ToXml(RegistryKey key) => new XElement(
            "Key",
            new XAttribute("Name", key.Name),
            key.GetValueNames().Select(name => new XElement("Value", new XAttribute("Name", name), key.GetValue(name))),
            key.GetSubKeyNames().Select(name =>
            {
                using (var subKey = key.OpenSubKey(name, false))
                {
                    return ToXml(subKey);
                }
            }));
    }
}
