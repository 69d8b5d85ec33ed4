/*
 * Names no rotation and the clockwise turns of 90, 180 and 270 degrees.
 */
namespace model3d
{
    enum Mapping
    {
        Nop,
        CW90,
        CW180,
        CW270,
    }
}
