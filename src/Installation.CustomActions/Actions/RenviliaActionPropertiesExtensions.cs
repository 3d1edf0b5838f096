/*
 * Extension helpers over the installer's action properties. One decides whether installing the
 * frontend CAS agent is meaningful. The other lists the product folders as full paths, adding the
 * data folder only when the service is installed and that folder lies outside the installation
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Configuration.SecurityForExchange;
using Enterprise.Common.Helpers.FlaggedEnum;
using Enterprise.Installation.CustomActions;

namespace Installation.CustomActions.Actions
{
    public static class RenviliaActionPropertiesExtensions
    {
        public static bool IsFrontendCasAgentInstallationMeaningful(
            this RenviliaActionProperties @this)
        {
            // True for Antispam on Exchange 2013 with both transport roles, or whenever
            // CasFrontend is among the installing features.
            return @this.IsAntispamBeingInstalledOnExchange2013WithCasAndHubTransportRoles()
                   || @this.InstallingFeatures.IsFlagSet(RenviliaFeatures.CasFrontend);
        }

        public static string[] GetProductFolders(this RenviliaActionProperties @this)
        {
            var folders = new List<string>();
            if (@this.IsServiceInstalled && (!@this.IsDataFolderSubfolderOfInstallationFolder()))
            {
                folders.Add(@this.DataPath);
            }

            folders.Add(@this.InstallationPath);

            // The data folder, when kept, comes before the installation folder; a nested data
            // folder is dropped so no listed folder lies inside another.
            return
                folders
                    .Select(Path.GetFullPath)
                    .ToArray();
        }

        private static bool IsDataFolderSubfolderOfInstallationFolder(this CommonActionProperties @this)
        {
            // Both paths get exactly one trailing separator before a case-insensitive prefix test.
            // So C:\App\Data is inside C:\App but C:\AppData is not, and equal paths count as
            // nested.
            return (Path.GetFullPath(@this.DataPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar).StartsWith(Path.GetFullPath(@this.InstallationPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsAntispamBeingInstalledOnExchange2013WithCasAndHubTransportRoles(
            this RenviliaActionProperties @this)
        {
            // AreAllFlagsSet requires HubTransportRole and FrontendTransportRole together, and any
            // other Exchange version never qualifies.
            return @this.InstallingFeatures.IsFlagSet(RenviliaFeatures.Antispam) &&
                   (@this.ExchangeServerVersionAndRoles.Version == MicrosoftExchangeVersion.Exchange2013) &&
                   @this.ExchangeServerVersionAndRoles.Roles.AreAllFlagsSet(ExchangeServerRoles.HubTransportRole | ExchangeServerRoles.FrontendTransportRole);
        }
    }
}
