// Stand-in for the maker's platform (Enterprise.Common): Windows service control over System.ServiceProcess.
using System;
using System.ServiceProcess;
using Microsoft.Win32;

namespace Enterprise.Common
{
    public enum ServiceStartupType
    {
        Automatic = 2,
        Disabled = 4
    }

    public sealed class ServiceManager
    {
        private readonly ServiceController _service;

        public ServiceManager(string serviceName) => _service = new ServiceController(serviceName);

        public void StartService()
        {
            if (_service.Status != ServiceControllerStatus.Running)
            {
                _service.Start();
            }
        }

        public void StopService()
        {
            if (_service.Status != ServiceControllerStatus.Stopped)
            {
                _service.Stop();
            }
        }

        public void ChangeServiceStartupType(ServiceStartupType startupType)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + _service.ServiceName, true)
                ?? throw new InvalidOperationException("Service " + _service.ServiceName + " was not found on computer '.'."))
            {
                key.SetValue("Start", (int)startupType, RegistryValueKind.DWord);
            }
        }
    }
}
