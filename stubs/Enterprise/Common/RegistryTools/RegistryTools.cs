// Stand-in for the maker's platform (Enterprise.Common.RegistryTools): registry key checks and serialization.
using System;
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
        private readonly IXmlSerializerProvider _xmlSerializerProvider;

        public RegistrySerializer(IXmlSerializerProvider xmlSerializerProvider)
        {
            _xmlSerializerProvider = xmlSerializerProvider;
        }

        public string SerializeRegistry(string keyPath, RegistryKey root)
        {
            throw new NotImplementedException();
        }
    }
}
