/*
 * Known Exchange versions. NotExist and None share 0, and Exchange2010 and MicrosoftExchange2010
 * share 1.
 */
namespace Configuration.SecurityForExchange
{
    public enum MicrosoftExchangeVersion
    {
        NotExist = 0,
        None = NotExist,
        Exchange2010 = 1,
        MicrosoftExchange2010 = Exchange2010,
        Exchange2013 = 2,
        Exchange2016 = 3
    }
}
