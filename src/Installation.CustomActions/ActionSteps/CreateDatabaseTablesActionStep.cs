/*
 * Creates the product's SQL tables when the service is being installed or upgraded. On a fresh
 * install the connection comes from the installer's database-creation properties. On upgrade it
 * comes from the existing database configuration, including its failover partner. CreateTables
 * passes maintenance credentials and the ExecuteActionWithDatabase callback to
 * DatabaseHelper.ExecuteActionWithDatabase. That callback does nothing if the product version
 * table already exists. Otherwise it runs the embedded reports-table script, creates any missing
 * statistics tables, and then runs the configuration version, metadata store and table type
 * scripts as one batch.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BackupServices.ClientFacade;
using Enterprise.Backup.MetadataStore;
using Enterprise.Backup.MetadataStore.Internal.DataAccessLayer.DatabaseInstallation;
using Enterprise.Common.Collections;
using Enterprise.Common.DatabaseAccess;
using Enterprise.Common.Helpers;
using Enterprise.Common.XmlSerialization;
using Enterprise.Installation.CustomActions.BackupIntegration;
using Enterprise.Statistics.Core;
using Enterprise.Statistics.DataAccessLayer;
using Enterprise.Statistics.Schema;
using Microsoft.Deployment.WindowsInstaller;
using Statistics.Schema;
using ConnectionParameters = Enterprise.Common.DatabaseAccess.ConnectionParameters;

namespace Installation.CustomActions.ActionSteps
{
    public class CreateDatabaseTablesActionStep : RenviliaActionStepBase
    {
        /// <summary>
        /// Must match the manifest name of the embedded SQL script in this assembly, or
        /// GetEmbeddedStringResource cannot find it.
        /// </summary>
        private const string CreateReportsTableScriptResourceName = "Installation.CustomActions.CreateReportsDataTable.sql";

        public override bool ShouldExecute
        {
            get { return IsInstallOrUpgrade && IsServiceInstalling; }
        }

        public override ActionResult ExecuteAction()
        {
            // Because ShouldExecute allows only install or upgrade, the else branch handles
            // upgrade.
            if (IsInstall)
            {
                Enterprise.Installation.CustomActions.Actions.SqlConnectionData connectionData = Properties.ConnectionDataForDatabaseCreation;
                CreateTables(new ConnectionParameters(connectionData.ServerName, connectionData.DatabaseName, connectionData.AdditionalConnectionParameters));
            }
            else
            {
                DatabaseHelper.DatabaseConfiguration databaseConfiguration = DatabaseHelper.GetDatabaseConfiguration(ActionStepEnvironment);
                CreateTables(
                    new ConnectionParameters(
                        databaseConfiguration.SqlServerName,
                        databaseConfiguration.DatabaseName,
                        databaseConfiguration.AdditionalParameters),
                    databaseConfiguration.FailoverPartner);
            }
            return ActionResult.Success;
        }

        /// <summary>
        /// The default empty failover partner is what the fresh-install path passes.
        /// </summary>
        private void CreateTables(ConnectionParameters connectionParameters, string failoverPartner = "")
        {
            DatabaseHelper.ExecuteActionWithDatabase(
                connectionParameters,
                GetCredentialsForDatabaseMaintenance(),
                ActionStepEnvironment.ResourceProvider,
                InstallerEnvironment.Logger,
                ExecuteActionWithDatabase,
                failoverPartner);
        }

        /// <summary>
        /// Returns a single-element sequence holding the reports-table script text.
        /// </summary>
        private static IEnumerable<string> GetSqlScripts(Assembly resourceAssembly)
        {
            // Пока имеем единственный скрипт.
            return new []
            {
                EmbeddedResourcesHelper.GetEmbeddedStringResource(resourceAssembly, CreateReportsTableScriptResourceName),      
            };
        }

        private void ExecuteActionWithDatabase(IDatabaseExecuter executer)
        {
            // An existing version table counts as a full deployment, so an upgrade of a database
            // that already has it creates nothing, not even newly added statistics tables.
            if (IsLatestVersionDeployed(executer))
            {
                return;
            }

            // Package tables creation script.
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            IEnumerable<string> installScripts = GetSqlScripts(currentAssembly);
            // The scripts are joined with newlines and installed as one script.
            DatabaseInstallExecuter databaseInstallExecuter = new DatabaseInstallExecuter(installScripts.JoinToString(Environment.NewLine));
            databaseInstallExecuter.Install(executer);
            CreateStatisticsTablesCreator().CreateIfMissing(executer);
            // Runs after the statistics tables, so the version table is created last in this
            // sequence.
            CreateMetadataTablesIfMissing(executer, ActionStepEnvironment.InstallerEnvironment.XmlSerializerProvider);
        }

        private static void CreateMetadataTablesIfMissing(IDatabaseExecuter executer, IXmlSerializerProvider xmlSerializerProvider)
        {
            // The version table script comes first in the combined batch, followed by the metadata
            // store schema and the table type definitions.
            string script = new List<string>
            {    
                DatabaseHelper.GetConfigurationVersionTableScript(),
                new ProductMetadataStoreSchemaDefinitions(xmlSerializerProvider).DatabaseCreationScript,
                new TableTypesDefinitions().TableTypesCreationScript
            }.JoinToString(Environment.NewLine);

            DatabaseInstallExecuter databaseInstallExecuter = new DatabaseInstallExecuter(script);
            databaseInstallExecuter.Install(executer);
        }

        /// <summary>
        /// Only checks whether the table exists; the version stored in it is never compared.
        /// </summary>
        private static bool IsLatestVersionDeployed(IDatabaseExecuter executer)
        {
            // If version table is absent then all tables need to be deployed. There is no knowledge for Update operation here.
            return executer.TableExists(Common.Constants.ProductVersionTableName);
        }

        /// <summary>
        /// The creator receives the schemas from the statistics schema registry, converted by
        /// StatisticsSchemaConverter.
        /// </summary>
        private static IStatisticsTablesCreator CreateStatisticsTablesCreator()
        {
            return new StatisticsTablesCreator(new RenviliaStatisticsSchemaRegistry(new StatisticsSchemaConverter()).Schemas);
        }
    }
}
