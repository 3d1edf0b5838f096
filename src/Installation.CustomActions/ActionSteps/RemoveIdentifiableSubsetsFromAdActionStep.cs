using System;
using Enterprise.Common;
using Enterprise.Configuration.Storage;
using Enterprise.Configuration;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;
using Enterprise.Configuration.Persistence;
using Enterprise.Installation.CustomActions;
using Common.ActiveDirectoryConfigurationStorage;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;
using Common.Configuration.SubsetsInformation;
using Common.Configuration.SubsetsInformation.Traits;
using System.Collections.Generic;

namespace Installation.CustomActions.ActionSteps
{
    /// <summary>
    /// On removal, deletes the identifiable subsets from Active Directory.
    /// </summary>
    public sealed class RemoveIdentifiableSubsetsFromAdActionStep : RenviliaActionStepBase
    {
        public override bool ShouldExecute
        {
            get
            {
                // Skipped in force-install mode, when the Edge Transport role exists, or when
                // configuration and database are kept.
                return IsServiceInstalling && IsDelete && !Properties.DoForceInstallServer
                    && !InstallerEnvironment.ExchangeRolesProvider.IsEdgeTransportRoleExist && !Properties.KeepConfigurationAndDatabaseAfterUninstall;
            }
        }

        public override ActionResult ExecuteAction()
        {
            var serializerProvider = new XmlSubsetSerializerProvider(new SubsetTypeManager(), InstallerEnvironment.XmlSerializerProvider);
            var wellKnownPathsProvider = new WellKnownActiveDirectoryPathsProvider(ResourceProvider, InstallerEnvironment.ActiveDirectoryPartitionResolver);
            var installationDirectory = ActionStepEnvironment.Properties.InstallationPath;
            // Built once and shared by the storage of every subset.
            var commonParameters = new CommonActiveDirectoryStorageParameters(
                new ComponentLoggerUntypedWrapper<ActiveDirectoryStorageLoggerEvents>(InstallerEnvironment.Logger,EventSeverity.Error),
                ResourceProvider,
                InstallerEnvironment.ExchangeServerIdentityProvider,
                InstallerEnvironment.DirectoryEntryFactory,
                wellKnownPathsProvider,
                HostAndDomainEnvironment.FullMachineName,
                InstallerEnvironment.SubsetNameGetter,
                InstallerEnvironment.CreateSubsetUserAccessProvider(installationDirectory),
                () => InstallerEnvironment.CreateConfigurationManager(installationDirectory),
                InstallerEnvironment.SubsetContainerManager
                );

            // A lazy query; it is enumerated inside the try, so errors raised while enumerating
            // are caught too.
            IEnumerable<Type> identifiableSubsets = from subset in InstallerEnvironment.SubsetDescriptionProvider.WhereHasTrait<IdentifiableSubsetTrait>() select subset.Type;
            try
            {
                foreach (var identifiableSubset in identifiableSubsets)
                {

                    var identifiableStorageParameters = new ActiveDirectoryConfigurationStorageParameters(identifiableSubset,
                                                                                                          serializerProvider.CreateSubsetSerializer(identifiableSubset));
                    var adStorage = new ActiveDirectoryIdentifiableConfigurationStorage(commonParameters, identifiableStorageParameters, commonParameters.ServerIdentifier);

                    adStorage.Remove(); 
                    
                }
            }
            catch (Exception e) when (e is ActiveDirectoryPermissionsException || e is UnauthorizedAccessException)
            {
                string message = EnterpriseResourcesStringsResourceProviderHelper.GetString_Installation_CannotDeleteServerInformationFromActiveDirectory(ResourceProvider);
                InstallerEnvironment.Logger.WriteException(message, e, false);
                InstallerEnvironment.UserInteractionPerformer.InformUser(message, InstallerMessageBoxIcon.Information);
            }
            return ActionResult.Success;
        }
    }
}
