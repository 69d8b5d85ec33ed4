/*
 * Media error codes grouped by hundreds: none, load failure and decode failure.
 */
namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode
    {
        None = 0,

        LoadFailed = 100,

        DecodeFailed = 200,
    }
}
