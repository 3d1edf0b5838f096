// Stand-in for the maker's platform (Enterprise.Installation.CustomActions): the installer session over DTF's Session.
using System.Collections.Generic;
using Microsoft.Deployment.WindowsInstaller;

namespace Enterprise.Installation.CustomActions
{
    public interface IInstallerSession
    {
        IEnumerable<FeatureInfo> Features { get; }

        string this[string propertyName] { get; set; }
    }

    public class InstallerSession : IInstallerSession
    {
        public InstallerSession(Session session) => Session = session;

        public Session Session { get; }

        public IEnumerable<FeatureInfo> Features => Session.Features;

        public string this[string propertyName]
        {
            get => Session[propertyName];
            set => Session[propertyName] = value;
        }
    }
}
