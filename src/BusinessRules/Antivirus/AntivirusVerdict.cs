/*
 * Lists the antivirus scan outcomes, and each value gets its own performance counter.
 */
namespace BusinessRules.Antivirus
{
    public enum AntivirusVerdict
    {
        Clean,
        Infected,
        Corrupted,
        Protected
    }
}
