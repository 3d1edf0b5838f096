/*
 * Checks where configuration subsets are stored and that they read back through a second
 * configuration manager built over the same folder. Each test runs its work inside
 * TestEnvironment.Run. The first test clears RENVILIA_DIRECTORY, so subsets can only go to XML
 * files or the registry. The second test points that variable at an LDIF file and varies
 * FORCE_INSTALL_SERVER to decide between the directory and files. Dispose puts back the variable,
 * deletes the registry tree and removes the per-test temp folder, so no stored subset carries over
 * into another test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Configuration;
using Configuration.SecurityForExchange;
using Configuration.SecurityForExchange.Profiles;
using Enterprise.Configuration.Subsets.DeploymentInformation;
using Enterprise.Configuration.Subsets.Miscellaneous;
using Enterprise.Configuration.Subsets.Updates;
using Microsoft.Win32;
using Xunit;
using static Installation.CustomActions.Tests.TestEnvironment;

namespace Installation.CustomActions.Tests
{
    public class ConfigurationTests : IDisposable
    {
        /// <summary>
        /// HKLM key where a registry-stored subset such as IDebuggingSettings lands as a value
        /// named after the subset. Dispose deletes it with throwOnMissing false, so a test that
        /// never wrote there still cleans up.
        /// </summary>
        private const string RegistryKey = @"SOFTWARE\DaldarioLab\Renvilia\Configuration";
        /// <summary>
        /// Unique folder per instance. xUnit builds a new instance for each test, so every run gets
        /// its own configuration root.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        /// <summary>
        /// Captured before any test changes it, so Dispose can restore the value the process
        /// started with.
        /// </summary>
        private readonly string _directory = Environment.GetEnvironmentVariable("RENVILIA_DIRECTORY");

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("RENVILIA_DIRECTORY", _directory);
            Registry.LocalMachine.DeleteSubKeyTree(RegistryKey, false);
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void NothingStoredGivesDefaultsAndSubsetsGoToFilesOrTheRegistryAndBack()
        {
            // With no directory configured, only file and registry storage remain, which the
            // asserts after Run depend on.
            Environment.SetEnvironmentVariable("RENVILIA_DIRECTORY", null);
            Run(environment =>
            {
                var configuration = environment.CreateConfigurationManager(_folder);
                var identity = configuration.Load<IInstallationIdentitySubset>();
                // Nothing is stored yet, so two loads must give different identifiers. Only after
                // Save does the identifier become stable, as the reload below checks.
                Assert.NotEqual(identity.InstallationIdentifier, configuration.Load<IInstallationIdentitySubset>().InstallationIdentifier);
                Assert.Equal("0.0", configuration.Load<IProductVersionSubsetGlobal>().ProductVersion);
                var deployment = environment.SubsetTypeManager.CreateObject<IRenviliaDeploymentInformation>();
                deployment.Components.Add(environment.SubsetTypeManager.CreateObject<IComponentInformation>());
                deployment.Components.Single().ComponentId = "Antispam";
                deployment.IsHub = true;
                configuration.Save(deployment);
                configuration.Save(identity);
                // The change must be persisted, not just applied in memory, because the new
                // manager below has to see it.
                configuration.Modify<IDebuggingSettings>(settings => settings.UseLastInstallationData = true);

                // A fresh manager holds no in-memory state, so every load below reads what was
                // persisted above.
                configuration = environment.CreateConfigurationManager(_folder);
                deployment = configuration.Load<IRenviliaDeploymentInformation>();
                // Only "Antispam" was added as a component, so "Console" must report as not
                // installed.
                Assert.True(deployment.IsHub && deployment.IsComponentInstalled("Antispam") && !deployment.IsComponentInstalled("Console"));
                Assert.Equal(identity.InstallationIdentifier, configuration.Load<IInstallationIdentitySubset>().InstallationIdentifier);
                Assert.True(configuration.Load<IDebuggingSettings>().UseLastInstallationData);
            });
            // Deployment information goes to a per-subset XML file, while debugging settings go to
            // a registry value named after the subset.
            Assert.True(File.Exists(ConfigurationFile("IRenviliaDeploymentInformation")));
            Assert.NotNull(Registry.LocalMachine.OpenSubKey(RegistryKey).GetValue("IDebuggingSettings"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GlobalAndIdentifiableSubsetsGoToTheDirectoryUnlessTheServerIsForcedToStandAlone(bool force)
        {
            // The LDIF file sits inside the temp folder so that Dispose removes it together with
            // everything else.
            var directory = Path.Combine(Directory.CreateDirectory(_folder).FullName, "directory.ldif");
            // A minimal directory holding only the domain root and the Services container under
            // Configuration. Subsets stored in the directory appear as new entries in this text.
            File.WriteAllText(directory, "dn: DC=test\nobjectClass: domainDNS\n\ndn: CN=Services,CN=Configuration,DC=test\n");
            Environment.SetEnvironmentVariable("RENVILIA_DIRECTORY", directory);
            Run(
                environment =>
                {
                    var configuration = environment.CreateConfigurationManager(_folder);
                    var profile = environment.SubsetTypeManager.CreateObject<IProfileSettings>();
                    profile.Servers.Add("mail1");
                    profile.Servers.Add("mail2");
                    configuration.Modify<IProfilesListSubset>(list => ((ICollection<IProfileSettings>)list.Profiles).Add(profile));
                    configuration.Save(environment.SubsetTypeManager.CreateObject<IRenviliaDeploymentInformation>());
                    configuration.Save(configuration.Load<IBackendDatabaseConfiguration2>());
                    // Removing "mail1" must leave a single profile whose only server is "mail2",
                    // whichever storage the profile list went to.
                    new ProfileConfigurationManager(configuration).RemoveServerFromProfile("mail1");
                    Assert.Equal("mail2", configuration.Load<IProfilesListSubset>().Profiles.Single().Servers.Single());
                },
                force ? "FORCE_INSTALL_SERVER=#1" : "");
            // Forcing stand-alone sends the profile list and deployment information to files.
            // Without it they go to the directory. The backend database configuration goes to a
            // file in both cases.
            Assert.Equal(force, File.Exists(ConfigurationFile("IProfilesListSubset")));
            Assert.Equal(force, File.Exists(ConfigurationFile("IRenviliaDeploymentInformation")));
            Assert.True(File.Exists(ConfigurationFile("IBackendDatabaseConfiguration2")));
            // A directory-stored subset becomes an entry named after the subset with a version
            // suffix, under CN=Global,CN=Renvilia,CN=Services.
            Assert.Equal(!force, File.ReadAllText(directory).Contains("dn: CN=IProfilesListSubset_9.0.0.0,CN=Global,CN=Renvilia,CN=Services"));
        }

        /// <summary>
        /// For example, "IProfilesListSubset" gives
        /// &lt;folder&gt;/Configuration/IProfilesListSubset.xml.
        /// </summary>
        private string ConfigurationFile(string subset) => Path.Combine(_folder, "Configuration", subset + ".xml");
    }
}
