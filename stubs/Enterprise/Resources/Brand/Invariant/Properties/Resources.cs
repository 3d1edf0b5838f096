// Stand-in for the maker's platform (Enterprise.Resources.Brand.Invariant): the platform's brand-invariant strings (Resources.resx beside).
using System.Resources;

namespace Enterprise.Resources.Brand.Invariant.Properties
{
    public static class Resources
    {
        public static ResourceManager ResourceManager { get; } = new ResourceManager("Enterprise.Resources.Brand.Invariant.Properties.Resources", typeof(Resources).Assembly);
    }
}
