/*
 * Picks the snap-in that ExchangePowerShellScript loads: V2 loads E2010, and V1 loads Admin.
 */
namespace Common.PowerShell
{
    public enum PowershellVersion
    {
        V1,
        V2
    }
}
