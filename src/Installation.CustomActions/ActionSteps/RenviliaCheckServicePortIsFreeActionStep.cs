/*
 * During a service install that is not a delete, checks that loopback TCP port 13100 can be bound.
 * It fails with a readable message when it cannot.
 */
using System.Net;
using System.Net.Sockets;
using Enterprise.Common;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class RenviliaCheckServicePortIsFreeActionStep : RenviliaActionStepBase
    {
        private const int ServicePort = 13100;

        public override bool Impersonate => false;

        public override bool ShouldExecute => !IsDelete && IsServiceInstalling;

        public override ActionResult ExecuteAction()
        {
            var listener = new TcpListener(IPAddress.Loopback, ServicePort);
            try
            {
                // Start binds the port and Stop releases it at once. A SocketException from Start
                // means the bind failed.
                listener.Start();
                listener.Stop();
            }
            catch (SocketException exception)
            {
                throw new HumanReadableException("The port " + ServicePort + " of the Renvilia Watchdog service is in use.", exception);
            }
            return ActionResult.Success;
        }
    }
}
