/*
 * Reports whether the Windows service named klnagent exists and is currently running. A missing
 * service yields false.
 */
using System.Linq;
using System.ServiceProcess;

namespace Installation.CustomActions
{
    public static class NagentServiceStateChecker
    {
        public static bool IsNagentServiceRunning()
        {
            var nagentService = ServiceController.GetServices().SingleOrDefault(controller => controller.ServiceName == "klnagent");
            return nagentService?.Status == ServiceControllerStatus.Running;
        }
    }
}
