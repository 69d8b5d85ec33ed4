/*
 * Ranks four priorities from High at zero; Max_ equals four, which is the count.
 */
namespace mount_man
{
    internal enum Priority : int
    {
        High = 0,
        AboveNormal = 1,
        Normal = 2,
        BelowNormal = 3,
        Max_ = 4,
    }
}
