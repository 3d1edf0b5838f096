/*
 * Fails setup when Exchange's EdgeTransport.exe.config is not well-formed XML, naming the file in
 * a readable error. The step runs without impersonation. It runs only when the server install is
 * not forced and InstallingFeatures passes IsFlagSet for the combined antispam, transport
 * antivirus, CAS frontend and DLP mask.
 */
using System.IO;
using System.Xml;
using Enterprise.Common;
using Enterprise.Common.Helpers;
using Enterprise.Common.Helpers.FlaggedEnum;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class CheckExchangeAssemblyRedirectionNotBroken : RenviliaActionStepBase
    {
        public override bool Impersonate => false;

        public override bool ShouldExecute => !Properties.DoForceInstallServer
            && Properties.InstallingFeatures.IsFlagSet(RenviliaFeatures.Antispam | RenviliaFeatures.AntivirusTransport | RenviliaFeatures.CasFrontend | RenviliaFeatures.Dlp);

        public override ActionResult ExecuteAction()
        {
            // With the value missing, the empty-string default makes the combined path relative
            // ("Bin\EdgeTransport.exe.config"), so File.Exists checks against the current
            // directory.
            var exchangePath = RegistryHelper.GetValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\ExchangeServer\v15\Setup", "MsiInstallPath", string.Empty);
            var configFile = Path.Combine(exchangePath, "Bin", "EdgeTransport.exe.config");
            try
            {
                if (File.Exists(configFile))
                {
                    // The document is loaded only to prove it parses and is then discarded. A
                    // missing file counts as success.
                    new XmlDocument().Load(configFile);
                }
            }
            catch (XmlException exception)
            {
                throw new HumanReadableException("The assembly redirection of Microsoft Exchange in " + configFile + " is broken: " + exception.Message, exception);
            }
            return ActionResult.Success;
        }
    }
}
