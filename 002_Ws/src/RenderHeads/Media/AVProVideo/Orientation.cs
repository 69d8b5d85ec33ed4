/*
 * Lists four orientations, landscape and portrait, each either upright or flipped.
 */
namespace RenderHeads.Media.AVProVideo
{
    public enum Orientation
    {
        Landscape = 0,
        LandscapeFlipped,
        Portrait,
        PortraitFlipped,
    }
}
