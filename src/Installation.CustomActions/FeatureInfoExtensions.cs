/*
 * Turns the collection of installer features into a RenviliaFeatures flag set by matching feature
 * names.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions
{
    public static class FeatureInfoExtensions
    {
        /// <summary>
        /// Starts from Console and ORs in the flag for each recognised name that is present. For
        /// example, the features Antispam and Dlp give Console | Antispam | Dlp. Console is
        /// therefore always set, even without AdminConsole. Name matching is exact and
        /// case-sensitive, and unknown names are ignored.
        /// </summary>
        public static RenviliaFeatures ParseToEnum(this IEnumerable<FeatureInfo> featureInfos)
        {
            var installingFeatureNames = featureInfos.Select(feature => feature.Name).ToArray();
            var result = RenviliaFeatures.Console;

            result |= GetInstallingFeatureFlag(installingFeatureNames, "Antispam", RenviliaFeatures.Antispam);
            result |= GetInstallingFeatureFlag(installingFeatureNames, "AvVsapi", RenviliaFeatures.AntivirusMailbox);
            result |= GetInstallingFeatureFlag(installingFeatureNames, "Antivirus", RenviliaFeatures.AntivirusTransport);
            result |= GetInstallingFeatureFlag(installingFeatureNames, "CasFrontend", RenviliaFeatures.CasFrontend);
            result |= GetInstallingFeatureFlag(installingFeatureNames, "AdminConsole", RenviliaFeatures.Console);
            result |= GetInstallingFeatureFlag(installingFeatureNames, "Dlp", RenviliaFeatures.Dlp);

            return result;
        }

        /// <summary>
        /// An absent feature returns Console rather than a zero value. The OR stays harmless only
        /// because Console is already in the result.
        /// </summary>
        private static RenviliaFeatures GetInstallingFeatureFlag(IEnumerable<string> features, string featureName, RenviliaFeatures flag)
        {
            if (!features.Contains(featureName))
            {
                return RenviliaFeatures.Console;
            }
            return flag;
        }
    }
}
