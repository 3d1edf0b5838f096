/*
 * Declares a fixed, static table of subset descriptions and answers trait queries by filtering it.
 * Seven types are tagged global, one identifiable and one registry.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Configuration.SubsetsInformation.Traits;
using Configuration.SecurityForExchange;
using Configuration.SecurityForExchange.ExchangeServer;
using Configuration.SecurityForExchange.Profiles;
using Configuration.SecurityForExchange.Statistics;
using Enterprise.Configuration.Subsets.Miscellaneous;
using Enterprise.Configuration.SubsetTraits;

namespace Common.Configuration.SubsetsInformation
{
    public sealed class SubsetDescriptionProvider : ISubsetDescriptionProvider
    {
        /// <summary>
        /// Built once, when the type is first initialized; each description is constructed with a
        /// single trait type.
        /// </summary>
        private static readonly SubsetDescription[] Descriptions = new[]
        {
            typeof(IProductVersionSubsetGlobal), typeof(IProfilesListSubset), typeof(IProfilesRolesListSubset), typeof(IServerProductInstallationList3),
            typeof(IServerProductInstallation3), typeof(IExchangeMailboxCountSubset), typeof(IRenviliaReportGenerationTaskScheduleSettingsSubset)
        }
            .Select(type => new SubsetDescription(type, typeof(GlobalSubsetTrait)))
            .Concat(new[]
            {
                new SubsetDescription(typeof(IRenviliaDeploymentInformation), typeof(IdentifiableSubsetTrait)),
                new SubsetDescription(typeof(IDebuggingSettings), typeof(RegistrySubsetTrait))
            })
            .ToArray();

        public IEnumerable<SubsetDescription> WhereHasTrait<TTrait>()
            => Descriptions.Where(description => description.Traits.Any(typeof(TTrait).IsAssignableFrom));
    }
}
