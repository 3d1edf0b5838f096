/*
 * Four antispam outcomes. Clean is 0, which makes it the default value of the enum.
 */
namespace Exchange.Scanning.Antispam.Interfaces
{
    public enum AntispamVerdict
    {
        Clean,
        Spam,
        ProbableSpam,
        Blacklisted
    }
}
