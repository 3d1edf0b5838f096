/*
 * Writes a product's plugin registration data through RegistryHelper.LocalMachine32, under a path
 * built from the product name and version. ExecuteAction registers in a fixed order: first one key
 * per possible application problem, then the antivirus summary dashboard, then whatever a subclass
 * adds in RegisterProductSpecificItems. Subclasses supply the name, version, problems provider and
 * dashboard texts. They can add dashboards through the summary and detailed helpers, which differ
 * only in the default chart view.
 */
using System;
using System.Linq;
using Enterprise.Common.Collections;
using Enterprise.Common.Helpers;
using Enterprise.Installation.CustomActions;
using Enterprise.Installation.CustomActions.Actions;
using Enterprise.Ksc.Integration.HsdpStatuses;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;


namespace Installation.CustomActions.Actions
{
    public abstract class RegisterKscPluginActionBase : EnterpriseActionBase
    {
        /// <summary>
        /// Bit flags combined into the SupportedViews DWORD value.
        /// </summary>
        [Flags]
        private enum KscSupportedDiagramViewType
        {
            Bar = 1,
            Stack = 2,
            Pie = 4,
            Curve = 8,
            Table = 0x40000000,
        }

        /// <summary>
        /// Plain values, not flags, for the single DefChartView DWORD: summary dashboards use Pie
        /// (2) and detailed ones use Line (512).
        /// </summary>
        private enum KscDiagramViewType
        {
            Pie = 2,
            Line = 512
        }

        /// <summary>
        /// All five views set: 1|2|4|8|0x40000000 gives 0x4000000F, which every dashboard writes as
        /// SupportedViews.
        /// </summary>
        private const KscSupportedDiagramViewType CommonSupportedViews = KscSupportedDiagramViewType.Bar |
                                                                         KscSupportedDiagramViewType.Stack |
                                                                         KscSupportedDiagramViewType.Pie |
                                                                         KscSupportedDiagramViewType.Curve |
                                                                         KscSupportedDiagramViewType.Table;
        
        protected abstract string ProductName { get; }

        protected abstract KscApplicationProblemsProviderBase KscProblemsProvider { get; }

        protected abstract string AvSummaryStatisticsTitle { get; }

        protected abstract string AvSummaryStatisticsSubTitle { get; }

        protected abstract string ProductVersionForKsc { get; }

        private string ProductPluginRegistryPath
        {
            get
            {
                // Ends with a backslash so child key names can be appended directly; product X
                // with version 1.0 gives ...\Products\X\1.0\.
                return String.Format(@"SOFTWARE\DaldarioLab\Components\34\Products\{0}\{1}\", ProductName,
                    ProductVersionForKsc);
            }
        }

        protected RegisterKscPluginActionBase(IInstallerEnvironment installerEnvironment)
            : base(installerEnvironment)
        { }

        protected override ActionResult ExecuteAction()
        {
            // The steps run in this order; an exception in one skips the later ones, and nothing
            // here removes values already written.
            RegisterProblemsProvider();

            RegisterDashboardSummaryStatistics("AvSummaryStatistics", AvSummaryStatisticsTitle, AvSummaryStatisticsSubTitle);

            RegisterProductSpecificItems();

            return ActionResult.Success;
        }

        protected abstract void RegisterProductSpecificItems();

        protected void RegisterDashboardSummaryStatistics(string dashboardId, string title, string description)
        {
            RegisterStatisticsDashboard(dashboardId, title, description, KscDiagramViewType.Pie);
        }

        protected void RegisterDashboardDetailedStatistics(string dashboardId, string title, string description)
        {
            RegisterStatisticsDashboard(dashboardId, title, description, KscDiagramViewType.Line);
        }

        private void RegisterStatisticsDashboard(
            string dashboardId, string title, string description, KscDiagramViewType defaultView)
        {
            // Each dashboard gets its own subkey, for example ...\Dashboards\AvSummaryStatistics\.
            string componentPath = ProductPluginRegistryPath + @"Dashboards\" + dashboardId + @"\";

            // The title goes into the key's unnamed default value, and enum values are stored as
            // DWORDs. SupportCompTarget (0) and SupportTimeIntervals (1) are the same for every
            // dashboard.
            RegistryValueElement[] regData =
            {
                new RegistryValueElement(componentPath, "", title, RegistryValueKind.String),
                new RegistryValueElement(componentPath, "Description", description, RegistryValueKind.String),
                new RegistryValueElement(componentPath, "DefChartView", defaultView, RegistryValueKind.DWord),
                new RegistryValueElement(componentPath, "SupportCompTarget", 0, RegistryValueKind.DWord), 
                new RegistryValueElement(componentPath, "SupportedViews", CommonSupportedViews, RegistryValueKind.DWord),
                new RegistryValueElement(componentPath, "SupportTimeIntervals", 1, RegistryValueKind.DWord)
            };

            RegistryValueElement.SetRegistryValues(RegistryHelper.LocalMachine32, regData);
        }

        private void RegisterProblemsProvider()
        {
            string registryPath = ProductPluginRegistryPath + @"HostStatusReasons\";

            // Each problem's Guid becomes a key name of 32 uppercase hex digits from ToByteArray,
            // whose first three fields are little-endian. For example,
            // 00112233-4455-6677-8899-aabbccddeeff becomes 33221100554477668899AABBCCDDEEFF. The
            // description is stored as that key's default value.
            RegistryValueElement[] problemsRegData =
                (KscProblemsProvider.GetAllPossibleApplicationProblemsForPlugin().Select(problem => new RegistryValueElement(
                            registryPath +
                                problem.Id.ToByteArray().JoinToString(String.Empty, b => String.Format("{0:X2}", b)),
                            String.Empty,
                            problem.Description,
                            RegistryValueKind.String))).ToArray();

            RegistryValueElement.SetRegistryValues(
                RegistryHelper.LocalMachine32,
                problemsRegData);
        }
    }
}
