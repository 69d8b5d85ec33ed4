/*
 * Numbers five uniform part kinds from 0 to 4, with UserCustom last.
 */
using UnityEngine;
using UnityEngine.UI;
using model3d;
namespace model3d
{
    enum EditUniformPartsKind
    {
        CaptainMark = 0,
        Pants = 1,
        Shirt = 2,
        Socks = 3,
        UserCustom = 4,
    }
}
