/*
 * Reads SQL scripts embedded in the assembly and returns them as byte arrays. Each property goes
 * through Read, which reads the resource again on every access.
 */
using System.IO;

namespace Installation.CustomActions.Properties
{
    internal static class Resources
    {
        internal static byte[] CreateConfiguration => Read("CreateConfiguration.sql");

        internal static byte[] UpgradeMetadataTable => Read("UpgradeMetadataTable.sql");

        internal static byte[] UpgradeMetadataPayloadSchema => Read("UpgradeMetadataPayloadSchema.sql");

        private static byte[] Read(string fileName)
        {
            // The resource name is the fixed namespace prefix plus the file name. If no resource
            // has that name, the stream is null and CopyTo throws.
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("Installation.CustomActions.Properties." + fileName))
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                return bytes.ToArray();
            }
        }
    }
}
