/*
 * Lists auto-attack outcomes; casting 0 to 4 gives NORMAL through UNKNOWN.
 */
namespace Stats.Messages
{
    public enum AutoAttackType
    {
        NORMAL,
        CRITICAL,
        BLINDED,
        DODGED,
        UNKNOWN
    }
}
