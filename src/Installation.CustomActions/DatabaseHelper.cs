/*
 * Database helpers for installer custom actions. They open a SQL connection and run a callback
 * against it, build a SQL Server connection factory, render the script that creates the product
 * version table, and read the backend database settings from configuration.
 * CreateConnectionFactory relies on GetDatabaseConfiguration for its fallback failover partner.
 */
using Common;
using Enterprise.Common;
using Enterprise.Common.DatabaseAccess;
using Enterprise.Common.Helpers;
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;
using Enterprise.Configuration;
using Enterprise.Configuration.Subsets.DeploymentInformation;
using Enterprise.Installation.CustomActions;
using Enterprise.Notifications;
using Enterprise.Notifications.Transformation;
using Installation.CustomActions.Actions;
using System;

namespace Installation.CustomActions
{
    internal static class DatabaseHelper
    {
        /// <summary>
        /// Builds a connection from the parameters and credentials and wraps it in a
        /// DatabaseExecuter. It switches to the configured database and then runs the action. The
        /// executer is disposed when the action returns or throws, so the action must not keep a
        /// reference to it. failoverPartner defaults to an empty string.
        /// </summary>
        public static void ExecuteActionWithDatabase(
            ConnectionParameters connectionParameters,
            Credentials credentials,
            IResourceProvider resourceProvider,
            IComponentLogger logger,
            Action<IDatabaseExecuter> action,
            string failoverPartner = "")
        {
            var connection = SqlHelper.CreateSqlConnection(
                connectionParameters.ServerName,
                connectionParameters.AdditionalParameters,
                credentials,
                resourceProvider,
                failoverPartner,
                connectionParameters.DatabaseName);

            using (var executer = new DatabaseExecuter(connection, logger))
            {
                executer.ChangeDatabase(connectionParameters.DatabaseName);
                action(executer);
            }
        }

        /// <summary>
        /// The failover server from the action properties wins, and the configured FailoverPartner
        /// is used only when that property is null. An empty string in the properties still takes
        /// precedence.
        /// </summary>
        public static IDatabaseConnectionFactory CreateConnectionFactory(AggregatedActionStepEnvironment<IRenviliaInstallerEnvironment, RenviliaActionProperties> environment)
        {
            var config = GetDatabaseConfiguration(environment);

            return new SqlServerDbConnectionFactory(
                environment.Properties.DatabaseConnectionParameters,
                environment.Properties.FailoverServerName ?? config.FailoverPartner,
                null,
                environment.ResourceProvider,
                environment.InstallerEnvironment.VerboseLogger);
        }

        /// <summary>
        /// Reads the embedded creation script and replaces the CONFIGURATION_TABLE_NAME placeholder
        /// with the product version table name constant.
        /// </summary>
        public static string GetConfigurationVersionTableScript()
        {
            var templateTransformer = TemplateTransformer.CreateTemplateTransformerNotTolerantToErrors();
            var createConfigurationScript = EmbeddedResourcesHelper.GetResourceString(Properties.Resources.CreateConfiguration);
            return templateTransformer.Transform(createConfigurationScript,
                new SingleStringEntityValueProvider("CONFIGURATION_TABLE_NAME", Constants.ProductVersionTableName));
        }

        public static DatabaseConfiguration GetDatabaseConfiguration(AggregatedActionStepEnvironment<IRenviliaInstallerEnvironment, RenviliaActionProperties> actionStep)
        {
            // Copies the four connection-related settings into a plain object, whose ToString
            // feeds the verbose log below.
            var config = actionStep.ConfigurationManager.Load<IBackendDatabaseConfiguration2>();
            actionStep.Log($"{nameof(IBackendDatabaseConfiguration2)} configuration is loaded.", EventSeverity.VerboseDebugging);
            var result = new DatabaseConfiguration
            {
                SqlServerName = config.SqlServerName,
                DatabaseName = config.DatabaseName,
                AdditionalParameters= config.AdditionalConnectionParametes,
                FailoverPartner = config.FailoverPartner,
            };
            actionStep.Log($"Configuration: {result}", EventSeverity.VerboseDebugging);
            return result;
        }

        #region Inner classes
        public sealed class DatabaseConfiguration
        {
            public string SqlServerName { get; set; }

            public string DatabaseName { get; set; }

            public string AdditionalParameters { get; set; }

            public string FailoverPartner { get; set; }

            /// <summary>
            /// Renders as {SqlServerName = a; DatabaseName = b; AdditionalParameters = c;
            /// FailoverPartner = d}. The tripled braces in the interpolated string produce the
            /// literal outer braces.
            /// </summary>
            public override string ToString()
            {
                return $"{{{nameof(SqlServerName)} = {SqlServerName}; {nameof(DatabaseName)} = {DatabaseName}; {nameof(AdditionalParameters)} = {AdditionalParameters}; {nameof(FailoverPartner)} = {FailoverPartner}}}";
            }
        }
        #endregion
    }
}
