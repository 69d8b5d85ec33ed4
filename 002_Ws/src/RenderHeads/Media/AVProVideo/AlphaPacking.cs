/*
 * Lists ways of packing alpha in a frame: none, top-bottom or left-right.
 */
namespace RenderHeads.Media.AVProVideo
{
    public enum AlphaPacking
    {
        None = 0,
        TopBottom,
        LeftRight,
    }
}
