// Stand-in for the maker's platform (Enterprise.Common.Helpers): embedded text resources and paths.
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Enterprise.Common.Helpers
{
    public static class EmbeddedResourcesHelper
    {
        public static string GetResourceString(byte[] resource)
        {
            return ReadToEnd(new MemoryStream(resource));
        }

        public static string GetEmbeddedStringResource(Assembly assembly, string manifestResourceName)
        {
            var stream = assembly.GetManifestResourceStream(manifestResourceName);
            if (stream == null)
            {
                throw new ArgumentException(string.Format("Resource '{0}' is not embedded in {1}.", manifestResourceName, assembly.FullName), "manifestResourceName");
            }
            return ReadToEnd(stream);
        }

        private static string ReadToEnd(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8, true))
            {
                return reader.ReadToEnd();
            }
        }
    }

    public static class PathHelper
    {
        public static string GetExecutingAssemblyDirectoryFullPath()
        {
            return Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location));
        }
    }
}
