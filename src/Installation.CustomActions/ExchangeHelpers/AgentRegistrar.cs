/*
 * Registers and removes an Exchange transport agent by building Exchange Management Shell cmdlet
 * text and running it through ExchangePowerShellScript. Install and Uninstall compose the
 * commands, quoting agent values with QuoteArgument. PerformScripts adds an optional
 * -TransportService argument to each command, joins them with semicolons and runs one script under
 * a PowerShell version chosen from the Exchange version.
 */
namespace Installation.CustomActions.ExchangeHelpers
{
	using Common.PowerShell;
	using Configuration.SecurityForExchange;
	using Enterprise.Common;
	using Enterprise.Common.Aop;
	using Enterprise.Common.Collections;
	using Enterprise.Common.Logging;
	using System.Collections.Generic;
	using System.Linq;

	public sealed class AgentRegistrar
	{
		private readonly string _assemblyPath;
		private readonly string _agentName;
		private readonly string _agentFactoryTypeName;
		private readonly MicrosoftExchangeVersion _microsoftExchangeVersion;
		private readonly IComponentLogger _logger;

		public AgentRegistrar(
			[NotEmpty] string agentName,
			[NotEmpty] string assemblyPath,
			string agentFactoryTypeName,
			IComponentLogger logger,
			MicrosoftExchangeVersion microsoftExchangeVersion)
		{
			_agentFactoryTypeName = agentFactoryTypeName;
			_logger = logger;
			_microsoftExchangeVersion = microsoftExchangeVersion;
			_assemblyPath = assemblyPath;
			_agentName = agentName;
		}

		/// <summary>
		/// Installs, enables and, when asked, prioritizes the agent in a single semicolon-joined
		/// script, each command carrying the transport service argument when one is given.
		/// </summary>
		public void Install(bool isFirstInAgentsQueue, TransportService? transportService = null)
		{
			List<string> powerShellCommands = new List<string>
			{
				string.Format("Install-TransportAgent -Name {0} -AssemblyPath {1} -TransportAgentFactory {2}", QuoteArgument(_agentName), QuoteArgument(_assemblyPath), QuoteArgument(_agentFactoryTypeName)),
				string.Format("Enable-TransportAgent -Identity {0}", QuoteArgument(_agentName)),
			};

			if (isFirstInAgentsQueue)
			{
				powerShellCommands.Add(string.Format("Set-TransportAgent -Identity {0} -Priority 1", QuoteArgument(_agentName)));
			}

			PerformScripts(transportService, powerShellCommands.ToArray());
		}

		public void Uninstall(TransportService? transportService = null)
		{
			// Both halves of the pipeline get the -TransportService argument here, so
			// PerformScripts receives null and does not append it again after the pipeline.
			string wrappedCommandlet =
				AppendTransportServiceArgumentIfNeeded(
					"Get-TransportAgent -Identity " + QuoteArgument(_agentName),
					transportService) +
				AppendTransportServiceArgumentIfNeeded(
					" | Uninstall-TransportAgent -Confirm:$False",
					transportService);

			PerformScripts(null, wrappedCommandlet);
		}

		private void PerformScripts(TransportService? transportService, params string[] scripts)
		{
			ExchangePowerShellScript powerShellSafeScript = new ExchangePowerShellScript(
				_logger,
				_microsoftExchangeVersion == MicrosoftExchangeVersion.Exchange2010
					? PowershellVersion.V2
					: PowershellVersion.V1);

			var joinedCommandlets = scripts.Select(commandletCall => AppendTransportServiceArgumentIfNeeded(commandletCall, transportService))
				.JoinToString(";");
			powerShellSafeScript.Run(joinedCommandlets);
		}

		private static string AppendTransportServiceArgumentIfNeeded(string commandletCall, TransportService? transportService)
		{
			// The service is appended unquoted in its string form; null adds nothing.
			return commandletCall + (transportService == null ? string.Empty : " -TransportService " + transportService);
		}

		private static string QuoteArgument(string value)
		{
			// Single-quoted PowerShell literal with embedded quotes doubled: a'b becomes 'a''b'. A
			// null value becomes ''.
			return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
		}
	}
}
