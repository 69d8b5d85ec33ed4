/*
 * Numbers four blend modes from 0 to 3; Opaque is the zero default.
 */
namespace model3d
{
    enum BlendMode : int
    {
        Opaque = 0,
        Cutout = 1,
        Fade = 2,
        Transparent = 3,
    }
}
