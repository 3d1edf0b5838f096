// Stand-in for the maker's platform (Enterprise.Common.Helpers): registry reads and writes.
using System.Collections.Generic;
using Microsoft.Win32;

namespace Enterprise.Common.Helpers
{
    public static class RegistryHelper
    {
        public static RegistryKey LocalMachine32 => RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);

        public static string GetValue(RegistryKey root, string keyPath, string valueName, string defaultValue = null)
        {
            using (var key = root.OpenSubKey(keyPath.TrimEnd('\\'), false))
            {
                return key?.GetValue(valueName)?.ToString() ?? defaultValue;
            }
        }
    }

    public sealed class RegistryValueElement
    {
        public RegistryValueElement(string registryPath, string name, object value, RegistryValueKind valueKind)
        {
            RegistryPath = registryPath;
            Name = name;
            Value = value;
            ValueKind = valueKind;
        }

        public string RegistryPath { get; }

        public string Name { get; }

        public object Value { get; }

        public RegistryValueKind ValueKind { get; }

        public static void SetRegistryValues(RegistryKey root, IEnumerable<RegistryValueElement> values)
        {
            foreach (var element in values)
            {
                using (var key = root.CreateSubKey(element.RegistryPath.TrimEnd('\\')))
                {
                    key.SetValue(element.Name, element.Value, element.ValueKind);
                }
            }
        }
    }
}
