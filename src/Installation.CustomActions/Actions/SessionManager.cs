/*
 * Extends the base installer session manager with two write-only flags and a reader for the
 * detected Exchange version and roles. Each setter first asserts that the installer is not in
 * scheduled install run mode, then stores the flag under its session key as a string. The getter
 * parses the version and roles session strings into their enums. It returns ExchangeIsMissing when
 * either string is null or empty.
 */
using Configuration.SecurityForExchange;
using Enterprise.Common.Helpers.FlaggedEnum;
using Enterprise.Installation.CustomActions;

namespace Installation.CustomActions.Actions
{
    public sealed class SessionManager : Enterprise.Installation.CustomActions.Actions.SessionManager
    {
        private const string IsRemoteSqlServerActionExecutedKey = "IS_REMOTE_SQL_SERVER_ACTION_EXECUTED";
        private const string ElevationRequiredKey = "ELEVATION_REQUIRED";

        public InstallerBool IsElevationRequired
        {
            set
            {
                AssertNotScheduledInstallRunMode();
                // InstallerBool is converted explicitly to its string form because session
                // properties hold strings.
                Session[ElevationRequiredKey] = (string)value;
            }
        }

        public InstallerBool IsRemoteSqlServerActionExecuted
        {
            set
            {
                AssertNotScheduledInstallRunMode();
                Session[IsRemoteSqlServerActionExecutedKey] = (string)value;
            }
        }

        public ExchangeServerVersionAndRoles ExchangeServerVersionAndRoles
        {
            get
            {
                string exchangeServerVersionString = Session[WellKnownSessionPropertyNames.ExchangeVersionKey];
                string exchangeServerInstalledRolesString = Session[WellKnownSessionPropertyNames.ExchangeRolesKey];

                // Both values must be present. For example, a version string with an empty roles
                // string falls through to ExchangeIsMissing.
                if (!string.IsNullOrEmpty(exchangeServerVersionString) &&
                    !string.IsNullOrEmpty(exchangeServerInstalledRolesString))
                {
                    return new ExchangeServerVersionAndRoles(
                        EnumParser.Parse<MicrosoftExchangeVersion>(exchangeServerVersionString),
                        EnumParser.Parse<ExchangeServerRoles>(exchangeServerInstalledRolesString));
                }
                return ExchangeServerVersionAndRoles.ExchangeIsMissing;
            }
        }
    }
}
