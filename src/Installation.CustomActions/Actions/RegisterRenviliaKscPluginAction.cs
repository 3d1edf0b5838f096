/*
 * Supplies product-specific data to the shared KSC plugin registration: the product name, the
 * current product version, the problem provider, and the localized antivirus summary statistics
 * title and subtitle. It also registers one extra dashboard entry, AsSummaryStatistics, with the
 * antispam title and subtitle.
 */
using Common;
using Enterprise.Common.Localizing;
using Enterprise.Installation.CustomActions;
using Enterprise.Ksc.Integration.HsdpStatuses;

namespace Installation.CustomActions.Actions
{
    public sealed class RegisterRenviliaKscPluginAction : RegisterKscPluginActionBase
    {
        public RegisterRenviliaKscPluginAction(IInstallerEnvironment installerEnvironment)
            : base(installerEnvironment)
        { }

        protected override string ProductName => "Renvilia";

        protected override string ProductVersionForKsc => Constants.CurrentProductVersion;

        /// <summary>
        /// Each read builds a new provider over the installer's resource provider, so the problem
        /// texts follow that provider's language.
        /// </summary>
        protected override KscApplicationProblemsProviderBase KscProblemsProvider => new RenviliaKscApplicationProblemsProvider(InstallerEnvironment.ResourceProvider);

        protected override string AvSummaryStatisticsTitle => InstallerEnvironment.ResourceProvider.GetString_Installer_KscAvSummaryStatisticsTitle();

        protected override string AvSummaryStatisticsSubTitle => InstallerEnvironment.ResourceProvider.GetString_Installer_KscAvSummaryStatisticsSubTitle();

        /// <summary>
        /// The antispam entry is added through the base class's RegisterDashboardSummaryStatistics
        /// under the fixed id "AsSummaryStatistics".
        /// </summary>
        protected override void RegisterProductSpecificItems() => RegisterDashboardSummaryStatistics(
            "AsSummaryStatistics",
            InstallerEnvironment.ResourceProvider.GetString_Installer_KscAsSummaryStatisticsTitle(),
            InstallerEnvironment.ResourceProvider.GetString_Installer_KscAsSummaryStatisticsSubTitle());
    }
}
