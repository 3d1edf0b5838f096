/*
 * On an upgrade to a newer product version, this step reapplies Active Directory access rights to
 * the product's global container and to selected global subset objects beneath it. ExecuteAction
 * compares the installing version with the version stored in the global ProductVersion subset and
 * returns NotExecuted unless the new one is higher. It then sets container rights and searches the
 * container with a hand-built LDAP filter for objects whose cn starts with one of the listed
 * subset type names. For each object found, it matches a known subset type, asks the access
 * provider for the permissions that type needs for every profile group, and commits them to the
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.ActiveDirectory;
using Common.ActiveDirectoryConfigurationStorage;
using Common.Configuration.SubsetsInformation;
using Configuration.SecurityForExchange;
using Configuration.SecurityForExchange.Profiles;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.Logging;
using Enterprise.Configuration;
using Enterprise.Configuration.SubsetTraits;
using Enterprise.Installation.CustomActions;
using Microsoft.Deployment.WindowsInstaller;
using Installation.CustomActions;

namespace Installation.CustomActions.ActionSteps.UpgradeOnly
{
	/// <summary>
	/// Action step that sets access rights for apply containers and subsets in AD to the new Exchange security group
	/// </summary>
	public sealed class SetAdAccessRightsToExistingSubsetsActionStep : RenviliaActionStepBase
	{
		/// <summary>
		/// Gets a value indicating whether this <see cref="SetAdAccessRightsToExistingSubsetsActionStep"/> should execute.
		/// </summary>
		/// <value>
		///   <c>true</c> if should execute; otherwise, <c>false</c>.
		/// </value>
		public override bool ShouldExecute
		{
			get
			{
				// Requires all of the following: an install or upgrade, a reachable Active
				// Directory, no forced server install, and a run by a product administrator.
				return IsInstallOrUpgrade && InstallerEnvironment.ActiveDirectoryPartitionResolver.IsActiveDirectoryAvailable && !Properties.DoForceInstallServer && IsInstallingByProductAdministrator();
			}
		}

		/// <summary>
		/// Gets action result.
		/// </summary>
		/// <returns>Action result.</returns>
		public override ActionResult ExecuteAction()
		{
			// Reinstalling the same version, or an older one, leaves the existing rights
			// untouched.
			if (!IsInstallingNewerProductVersion())
			{
				ActionStepEnvironment.Log("Skipping the step as IsInstallingNewerProductVersion returned false", EventSeverity.Debug);
				return ActionResult.NotExecuted;
			}

			SetRightsToGlobalContainer();
			SetRightsToGlobalSubsets();

			return ActionResult.Success;
		}

		private bool IsInstallingNewerProductVersion()
		{
			var installingVersion = ActionStepEnvironment.Properties.InstallingVersion;
			var oldVersion = ActionStepEnvironment.ConfigurationManager.Load<IProductVersionSubsetGlobal>().ProductVersion;

			// A missing or malformed stored version string makes the Version constructor throw, so
			// the step fails rather than skipping.
			var oldVersionParsed = new Version(oldVersion);

			// Example: installing 2.1 over a stored 2.0 returns true; equal versions return false.
			return installingVersion > oldVersionParsed;
		}

		private void SetRightsToGlobalContainer()
		{
			string containerDistinguishedName = ActiveDirectoryConfigurationHelper.GetGlobalContainerLdapPath(ResourceProvider, InstallerEnvironment.ActiveDirectoryPartitionResolver);
			ActionStepEnvironment.Log("Setting access rights for container " + containerDistinguishedName, EventSeverity.Debug);
			using (IDirectoryEntry directoryEntry = InstallerEnvironment.DirectoryEntryFactory.CreateDirectoryEntry(containerDistinguishedName))
			{
				this.InstallerEnvironment.ActiveDirectoryContainerAccessRightsSetter.SetContainerAccessRights(directoryEntry);
				// The rights are applied to the entry first and then committed; without the commit
				// they would not be persisted.
				directoryEntry.CommitChanges();
			}
		}

		private void SetRightsToGlobalSubsets()
		{
			var adSubsets = FindSubsetsToUpdateRights();
			// When no matching subset objects exist, the search for known types and the loading of
			// profiles are skipped.
			if (!adSubsets.Any())
			{
				return;
			}

			var knownRenviliaSubsetTypes = TraitsHelper.SubsetTypes(InstallerEnvironment.SubsetDescriptionProvider);
			// The profile names are passed as the security group names to grant rights to.
			var securityGroupNames = ActionStepEnvironment.ConfigurationManager.Load<IProfilesRolesListSubset>().Profiles.ToArray();
			var installationPath = ActionStepEnvironment.Properties.InstallationPath;
			SubsetUserAccessProvider subsetUserAccessProvider = InstallerEnvironment.CreateSubsetUserAccessProvider(installationPath);
			foreach (var subset in adSubsets)
			{
				// Only the first value of each attribute is used; both attributes are requested by
				// FindSubsetsToUpdateRights.
				var subsetLdapPath = subset["distinguishedName"].First().GetString().ToLdapPath();
				var typeName = subset["name"].First().GetString();
				ActionStepEnvironment.Log("Setting access rights for subset " + typeName, EventSeverity.Debug);

				// A type matches when its name is contained in the object's name. No match gives
				// null; more than one match makes SingleOrDefault throw.
				var subsetType = knownRenviliaSubsetTypes.SingleOrDefault(type => typeName.Contains(GetSubsetName(type)));
				var accessRights = subsetUserAccessProvider.GetGlobalSubsetPermissions(subsetType, securityGroupNames);
				using (IDirectoryEntry directoryEntry = InstallerEnvironment.DirectoryEntryFactory.CreateDirectoryEntry(subsetLdapPath))
				{
					this.InstallerEnvironment.DirectoryEntryUserAccessSetter.SetDirectoryEntryPermissions(directoryEntry, accessRights);
					directoryEntry.CommitChanges();
				}

				ActionStepEnvironment.Log("Access rights for " + typeName + " were changed to " + string.Join(",", accessRights), EventSeverity.Debug);
			}
		}

		private Dictionary<string, AdPropertyValue[]>[] FindSubsetsToUpdateRights()
		{
			// Example of the filter:  
			// (|
			//   (&(cn=ProductVersion*)(objectClass=msDS-App-Configuration)(objectCategory=msDS-App-Configuration))
			//   (&(cn=ExchangeServerState*)(objectClass=msDS-App-Configuration)(objectCategory=msDS-App-Configuration))
			//   (&(cn=ExchangeMailBoxCount*)(objectClass=msDS-App-Configuration)(objectCategory=msDS-App-Configuration))
			// )
			// The query constructed manually without any filter construction API because the API built by MS for constructing LDAP filters do not support
			// the query like these (it'd have required lots of complicated filtering and additional query)  
			string ldapFilter = _globalSubsetsToUpdateRights.Select(GetSubsetName).Aggregate("(|", (currentQuery, subsetName) =>
								currentQuery +
								"(&(cn=" + subsetName + "*)(objectClass=msDS-App-Configuration)(objectCategory=msDS-App-Configuration))");
			// Aggregate seeds the string with "(|" and appends one clause per listed type; this
			// closes the OR group, giving one AND clause for each of the three types.
			ldapFilter += ")";
			string containerLdapPath = ActiveDirectoryConfigurationHelper.GetGlobalContainerLdapPath(ResourceProvider, this.InstallerEnvironment.ActiveDirectoryPartitionResolver);
			// The search is rooted at the global container and fetches only the two attributes the
			// loop reads.
			return ActiveDirectoryHelper.FindByPath(InstallerEnvironment.DirectoryEntryFactory, containerLdapPath,
													ldapFilter, new[] { "distinguishedName", "name" }).Items;
		}

		/// <summary>
		/// Only these three subset types get their rights updated; their type names become the cn
		/// prefixes in the filter.
		/// </summary>
		private readonly Type[] _globalSubsetsToUpdateRights = new[]
               	{
               		typeof (IProductVersionSubsetGlobal),
               		typeof (Configuration.SecurityForExchange.ExchangeServer.IServerProductInstallation3),
               		typeof (Configuration.SecurityForExchange.ExchangeServer.IExchangeMailboxCountSubset), 
               	};

		/// <summary>
		/// Uses the bare type name, with no namespace, both for the LDAP cn prefix and for matching
		/// results back to types.
		/// </summary>
		private static string GetSubsetName(Type subsetType)
		{
			return subsetType.Name;
		}
	}
}
