/*
 * Lists stereo frame layouts: none, top-bottom or left-right, numbered from zero.
 */
namespace RenderHeads.Media.AVProVideo
{
    public enum StereoPacking
    {
        None = 0,
        TopBottom,
        LeftRight,
    }
}
