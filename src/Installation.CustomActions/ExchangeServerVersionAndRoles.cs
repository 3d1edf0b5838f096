/*
 * Carries a detected Exchange version together with its server roles between modules.
 * ExchangeIsMissing is one shared instance, built through the private constructor with NotExist
 * and NoRelevantRoles. Its properties have public setters, so changing it changes it for every
 * reader of the field.
 */
using Configuration.SecurityForExchange;
using Installation.CustomActions.Actions;

namespace Installation.CustomActions
{
    /// <summary>
    /// Тип для передачи версии Exchange и определения ролей между модулями.
    /// </summary>
    public class ExchangeServerVersionAndRoles
    {
        public static readonly ExchangeServerVersionAndRoles ExchangeIsMissing = new ExchangeServerVersionAndRoles();

        public ExchangeServerVersionAndRoles(MicrosoftExchangeVersion exchangeServerVersion,
                                             ExchangeServerRoles exchangeServerRoles)
        {
            Version = exchangeServerVersion;
            Roles = exchangeServerRoles;
        }

        ExchangeServerVersionAndRoles() : this(MicrosoftExchangeVersion.NotExist, ExchangeServerRoles.NoRelevantRoles)
        {
        }

        public MicrosoftExchangeVersion Version { set; get; }

        public ExchangeServerRoles Roles { set; get; }
    }
}
