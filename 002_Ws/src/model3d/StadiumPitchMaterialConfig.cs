/*
 * Asset holding the main and normal textures for the left and right pitch halves, consumed by
 * StadiumPitchComponent.
 */
using UnityEngine;

namespace model3d
{
    /// <summary>
    /// 芝生
    /// </summary>
    [CreateAssetMenu(fileName = "new - StadiumPitchMaterialConfig", menuName = "Wscs/Model3D/設定/芝のマテリアル")]
    sealed class StadiumPitchMaterialConfig : Model3DConfig
    {
        public Texture2D LeftTexture;
        public Texture2D RightTexture;
        public Texture2D LeftNormal;
        public Texture2D RightNormal;
    }
}
