/*
 * Shared base for steps that create or delete the product's performance counter categories; all of
 * its work runs without impersonation. Registration creates one category for each installing
 * feature: mailbox antivirus, transport antivirus and antispam. Each category gets five scan
 * counters from a feature counter set, one interceptor timing counter, and one accumulating
 * counter per verdict. Unregistration deletes all three categories whichever features were
 * installed. Both public helpers wrap their work in ExecuteIgnoringErrors.
 */
using System;
using BusinessRules.Antispam;
using BusinessRules.Antivirus;
using Enterprise.Common;
using Enterprise.Common.Collections;
using Enterprise.Common.Helpers.FlaggedEnum;
using Enterprise.Common.Localizing;
using Enterprise.Common.PerformanceCounters;
using Installation.CustomActions.Actions;
using BusinessRules.Scanning;
using Common.PerformanceCounters;
using Exchange.Scanning.Antispam.Interfaces;

namespace Installation.CustomActions.ActionSteps
{
    public class PerformanceCountersActionStepBase: RenviliaActionStepBase
    {
        public override bool Impersonate { get { return false; } }

        /// <summary>
        /// Derived steps call this from ExecuteAction; the work itself is done by
        /// RegisterPerformanceCountersUnsafe.
        /// </summary>
        protected void RegisterPerformanceCounters()
        {
            ExecuteIgnoringErrors(RegisterPerformanceCountersUnsafe);
        }

        protected void UnregisterPerformanceCounters()
        {
            ExecuteIgnoringErrors(UnregisterPerformanceCountersUnsafe);   
        }

        /// <summary>
        /// Each flag is checked on its own. Installing both antivirus features therefore creates
        /// two categories that are both built from AntivirusPerformanceCounterSet.Instance.
        /// </summary>
        private void RegisterPerformanceCountersUnsafe()
        {
            if (Properties.InstallingFeatures.IsFlagSet(RenviliaFeatures.AntivirusMailbox))
            {
                RegisterAntivirusMailboxCounters();
            }

            if (Properties.InstallingFeatures.IsFlagSet(RenviliaFeatures.AntivirusTransport))
            {
                RegisterAntivirusTransportCounters();
            }

            if (Properties.InstallingFeatures.IsFlagSet(RenviliaFeatures.Antispam))
            {
                RegisterAntispamCounters();
            }
        }

        private void RegisterAntivirusMailboxCounters()
        {
            // The category name is passed again as the category description.
            RegisterCountersForFeature(ResourcesBrandInvariantResourceProviderHelper.GetString_PerformanceCounters_MailboxAntivirusCategoryName(ResourceProvider),
                                        ResourcesBrandInvariantResourceProviderHelper.GetString_PerformanceCounters_MailboxAntivirusCategoryName(ResourceProvider), 
                                        AntivirusPerformanceCounterSet.Instance,
                                        InterceptorCounterDescriptors.MailboxAntivirus, 
                                        ResourceProvider);
        }

        private void RegisterAntivirusTransportCounters()
        {
            RegisterCountersForFeature(ResourcesBrandInvariantResourceProviderHelper.GetString_PerformanceCounters_TransportAntivirusCategoryName(ResourceProvider),
                                        ResourcesBrandInvariantResourceProviderHelper.GetString_PerformanceCounters_TransportAntivirusCategoryName(ResourceProvider),
                                        AntivirusPerformanceCounterSet.Instance,
                                        InterceptorCounterDescriptors.TransportAntivirus,
                                        ResourceProvider);
        }

        /// <summary>
        /// Antispam uses its own counter set and the transport antispam interceptor descriptor.
        /// </summary>
        private void RegisterAntispamCounters()
        {
            RegisterCountersForFeature(ResourcesBrandInvariantResourceProviderHelper.GetString_PerformanceCounters_AntispamCategoryName(ResourceProvider),
                                        ResourcesBrandInvariantResourceProviderHelper.GetString_PerformanceCounters_AntispamCategoryName(ResourceProvider),
                                        AntispamPerformanceCounterSet.Instance,
                                        InterceptorCounterDescriptors.TransportAntispam,
                                        ResourceProvider);
        }

        /// <summary>
        /// All three category names are deleted, including categories that were never registered.
        /// This method reads the resource provider from ActionStepEnvironment.
        /// </summary>
        private void UnregisterPerformanceCountersUnsafe()
        {
            var resourcesProvider = ActionStepEnvironment.ResourceProvider;
            var categoryManager = GetPerformanceCounterCategoriesManager();

            categoryManager.DeleteCategory(ResourcesBrandInvariantResourceProviderHelper.GetString_PerformanceCounters_MailboxAntivirusCategoryName(resourcesProvider));
            categoryManager.DeleteCategory(ResourcesBrandInvariantResourceProviderHelper.GetString_PerformanceCounters_TransportAntivirusCategoryName(resourcesProvider));
			categoryManager.DeleteCategory(ResourcesBrandInvariantResourceProviderHelper.GetString_PerformanceCounters_AntispamCategoryName(resourcesProvider));
        }

        /// <summary>
        /// Counters are added in a fixed order: total scanned, scans per second, timed-out scans,
        /// average scan time and active threads, then the interceptor's average time, then whatever
        /// the callback adds. For example, a set with three verdicts yields 5 + 1 + 3 = 9 counters.
        /// The registrar is disposed when the using block ends.
        /// </summary>
        private void RegisterCountersForFeature(String featureCategoryName, String featureCategoryDescription, ProductFeaturePerformanceCounterSet businessLogicCounters, PerformanceCounterDescriptor interceptorCounterDescriptor, IResourceProvider resourceProvider, Action<PerformanceCounterRegistrar> registerAdditionalCounters)
        {
            using (var performanceCounterRegistrar = new PerformanceCounterRegistrar(featureCategoryName, featureCategoryDescription, GetPerformanceCounterCategoriesManager(), resourceProvider))
            {
                performanceCounterRegistrar.AddAccumulatingCounter(businessLogicCounters.TotalScanned);
                performanceCounterRegistrar.AddCyclesPerSecondCounter(businessLogicCounters.ScansPerSecond);
                performanceCounterRegistrar.AddAccumulatingCounter(businessLogicCounters.TimedOutScans);
                performanceCounterRegistrar.AddAverageTimeSpentCounter(businessLogicCounters.AverageScanningTime);
                performanceCounterRegistrar.AddActiveEntitiesCounter(businessLogicCounters.ActiveScanningThreads);

                performanceCounterRegistrar.AddAverageTimeSpentCounter(interceptorCounterDescriptor);

                // The generic overload below uses this callback to add one accumulating counter
                // per verdict.
                registerAdditionalCounters(performanceCounterRegistrar);
            }   
        }

        /// <summary>
        /// The three Register*Counters methods pass five arguments, so they bind to this overload.
        /// It then supplies the verdict callback to the six-parameter version.
        /// </summary>
        private void RegisterCountersForFeature<TVerdict>(String featureCategoryName, String featureCategoryDescription, ProductFeaturePerformanceCounterSetWithVerdicts<TVerdict> businessLogicCounters, PerformanceCounterDescriptor interceptorCounterDescriptor, IResourceProvider resourceProvider)
            where TVerdict : struct
        {
            // Every value in VerdictCounters becomes an accumulating counter; the dictionary keys
            // are not used.
            RegisterCountersForFeature(featureCategoryName, featureCategoryDescription, businessLogicCounters, interceptorCounterDescriptor, resourceProvider, registrar => businessLogicCounters.VerdictCounters.Values.ForEach(registrar.AddAccumulatingCounter) );
        }

        /// <summary>
        /// A new manager is created on each call, writing to the installer logger.
        /// </summary>
        private PerformanceCounterCategoriesManager GetPerformanceCounterCategoriesManager()
        {
            return new PerformanceCounterCategoriesManager(ActionStepEnvironment.InstallerEnvironment.Logger);
        }
    }
}
