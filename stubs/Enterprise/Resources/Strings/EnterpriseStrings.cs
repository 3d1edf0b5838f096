// Stand-in for the maker's platform (Enterprise.Resources.Strings): the platform's strings (Resources/Strings.resx).
using System.Resources;

namespace Enterprise.Resources.Strings
{
    public static class EnterpriseStrings
    {
        public static ResourceManager ResourceManager { get; } = new ResourceManager("Enterprise.Resources.Strings", typeof(EnterpriseStrings).Assembly);
    }
}
