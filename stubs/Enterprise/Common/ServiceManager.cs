// Stand-in for the maker's platform (Enterprise.Common): Windows service control.
using System;

namespace Enterprise.Common
{
    public enum ServiceStartupType
    {
        Automatic,
        Disabled
    }

    public sealed class ServiceManager
    {
        private readonly string _serviceName;

        public ServiceManager(string serviceName)
        {
            _serviceName = serviceName;
        }

        public void StartService()
        {
            throw new NotImplementedException();
        }

        public void StopService()
        {
            throw new NotImplementedException();
        }

        public void ChangeServiceStartupType(ServiceStartupType startupType)
        {
            throw new NotImplementedException();
        }
    }
}
