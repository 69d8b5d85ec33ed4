/*
 * Puts a billboard image onto the child renderers of its object. It finds every renderer material
 * whose main texture is the same texture object as the reference Material's main texture, and
 * swaps in the new image. The write-only Texture property performs the swap once and then destroys
 * this component, so each instance applies an image a single time.
 */
using UnityEngine;

namespace model3d
{
    /// <summary>
    /// 電光掲示板
    /// </summary>
    sealed class StadiumBillboardComponent : Model3DMonoBehaviour
    {
        /// <summary>
        /// Reference material whose _MainTex identifies the billboard surfaces. If it has no main
        /// texture, nothing is replaced.
        /// </summary>
        public Material Material;

        /// <summary>
        /// 画像を設定（呼ぶな）
        /// </summary>
        public Texture2D Texture
        {
            set
            {
                setTexture(value);
                Destroy(this);
            }
        }

        /// <summary>
        /// 画像を設定
        /// </summary>
        /// <param name="texture">画像</param>
        void setTexture(Texture2D texture)
        {
            // A null texture returns without changes, but the Texture setter still destroys the
            // component afterwards.
            if (texture == null)
            {
                return;
            }

            var rendererTex = Material.GetTexture("_MainTex");
            if (rendererTex != null)
            {
                var renderers = gameObject.GetComponentsInChildren<Renderer>();
                foreach (var renderer in renderers)
                {
                    // Reading renderer.materials gives this renderer its own material instances.
                    // Edits therefore do not reach the reference material, which keeps its
                    // original texture and remains usable as the match key.
                    var materials = renderer.materials;
                    if (materials != null)
                    {
                        foreach (var material in materials)
                        {
                            if (material == null)
                            {
                                continue;
                            }
                            if (material.GetTexture("_MainTex") == rendererTex)
                            {
                                material.SetTexture("_MainTex", texture);
                            }
                        }
                        // Assigning the array back applies the edited instances to the renderer.
                        renderer.materials = materials;
                    }
                }
            }
        }
    }
}
