// Stand-in for the maker's platform (Enterprise.Common): credentials and the cryptography codec.
using System.Net;

namespace Enterprise.Common
{
    public sealed class Credentials
    {
        private Credentials(NetworkCredential networkCredential)
        {
            NetworkCredential = networkCredential;
        }

        public NetworkCredential NetworkCredential { get; }

        public static Credentials CreateActiveDirectoryAccessCredentials(NetworkCredential credential)
        {
            return new Credentials(credential);
        }

        public static Credentials CreateEmptyCredentials()
        {
            return new Credentials(null);
        }
    }

    public interface ICryptographyCodec
    {
        string Encode(string data);

        string Decode(string data);
    }

    public sealed class TransparentCryptographyCodec : ICryptographyCodec
    {
        public string Encode(string data)
        {
            return data;
        }

        public string Decode(string data)
        {
            return data;
        }
    }
}
