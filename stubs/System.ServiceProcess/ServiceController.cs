// Stand-in for the Windows service control manager: services where Windows keeps them, HKLM\SYSTEM\CurrentControlSet\Services\<name> (Start: 2 automatic, 3 manual, 4 disabled; RenviliaStatus: Running or Stopped).
using System.Linq;
using Microsoft.Win32;

namespace System.ServiceProcess
{
    /// <summary>
    /// Only two states exist here; the real enum also has pending and paused ones.
    /// </summary>
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }

    public class ServiceController
    {
        private const string ServicesPath = @"SYSTEM\CurrentControlSet\Services";

        public ServiceController(string name) => ServiceName = name;

        public string ServiceName { get; }

        public ServiceControllerStatus Status
            => (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), (string)Open(false).GetValue("RenviliaStatus", "Stopped"));

        public static ServiceController[] GetServices()
            => Registry.LocalMachine.CreateSubKey(ServicesPath).GetSubKeyNames().Select(name => new ServiceController(name)).ToArray();

        public void Start()
        {
            if ((int)Open(false).GetValue("Start", 3) == 4)
            {
                throw new InvalidOperationException("Cannot start service " + ServiceName + " on computer '.': the service is disabled.");
            }
            // Running is set at once here; in Windows, Start only requests it and the service
            // passes through StartPending.
            Write(ServiceControllerStatus.Running);
        }

        public void Stop() => Write(ServiceControllerStatus.Stopped);

        private void Write(ServiceControllerStatus status)
        {
            using (var key = Open(true))
            {
                key.SetValue("RenviliaStatus", status.ToString());
            }
        }

        private RegistryKey Open(bool writable) => Registry.LocalMachine.OpenSubKey(ServicesPath + "\\" + ServiceName, writable)
            ?? throw new InvalidOperationException("Service " + ServiceName + " was not found on computer '.'.");
    }
}
