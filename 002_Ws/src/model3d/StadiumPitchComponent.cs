/*
 * Manages the pitch materials on the renderers below its object, split into a left and a right
 * half. Renderer materials are matched by sharing a reference material's _MainTex. Start saves
 * copies of LeftMaterial and RightMaterial as the LOD 0 originals and resolves shaders for the
 * LOD1 materials. The LOD setter switches matching materials between those originals and the LOD1
 * materials while keeping each renderer's own textures. The write-only Material setter applies a
 * StadiumPitchMaterialConfig's textures once and then destroys the component.
 */
using UnityEngine;

namespace model3d
{
    /// <summary>
    /// 芝生
    /// </summary>
    sealed class StadiumPitchComponent : Model3DMonoBehaviour
    {
        /// <summary>
        /// Reference materials for each half. Their _MainTex is the key for finding that half's
        /// renderer materials, both for texture replacement and for LOD copies.
        /// </summary>
        public Material LeftMaterial;
        public Material RightMaterial;
        public Material LeftMaterialLOD1;
        public Material RightMaterialLOD1;
        /// <summary>
        /// Copies of the reference materials taken in Start, used to restore LOD 0. They are null
        /// until Start has run.
        /// </summary>
        Material m_leftMaterialLOD0;
        Material m_rightMaterialLOD0;
        /// <summary>
        /// Starts at 0. Setting the current value again does nothing.
        /// </summary>
        int m_lod;

        /// <summary>
        /// マテリアルを設定（呼ぶな）
        /// </summary>
        public StadiumPitchMaterialConfig Material
        {
            set
            {
                setMaterial(value);
                Destroy(this);
            }
        }

        /// <summary>
        /// LOD
        /// </summary>
        public int LOD
        {
            get
            {
                return m_lod;
            }
            set
            {
                if (m_lod == value)
                {
                    return;
                }
                m_lod = value;

                // Only 0 restores the saved originals; any other value applies the LOD1 materials.
                // For example, setting 1 and then 2 applies LOD1 twice. Before Start runs,
                // switching back to 0 changes nothing, because copyMaterial returns early when its
                // source is null.
                if (value == 0)
                {
                    copyMaterial(LeftMaterial, m_leftMaterialLOD0);
                    copyMaterial(RightMaterial, m_rightMaterialLOD0);
                }
                else
                {
                    copyMaterial(LeftMaterial, LeftMaterialLOD1);
                    copyMaterial(RightMaterial, RightMaterialLOD1);
                }
            }
        }

        /// <summary>
        /// 開始
        /// </summary>
        void Start()
        {
            // new Material copies the reference materials as they are at Start, so later LOD
            // switches can restore that state.
            m_leftMaterialLOD0 = new Material(LeftMaterial);
            m_rightMaterialLOD0 = new Material(RightMaterial);

            // Resolves the LOD1 shaders by name through Util.GetShader. This edits the LOD1
            // material objects themselves.
            LeftMaterialLOD1.shader = Util.GetShader(LeftMaterialLOD1.shader.name);
            RightMaterialLOD1.shader = Util.GetShader(RightMaterialLOD1.shader.name);
        }

        /// <summary>
        /// マテリアルを設定
        /// </summary>
        /// <param name="material"></param>
        void setMaterial(StadiumPitchMaterialConfig material)
        {
            if (material == null)
            {
                return;
            }

            // A null texture or normal in the config keeps the current one. A null config changes
            // nothing, but the setter still destroys the component.
            replaceTexture(LeftMaterial, material.LeftTexture, material.LeftNormal);
            replaceTexture(RightMaterial, material.RightTexture, material.RightNormal);
        }

        /// <summary>
        /// テクスチャを置き換える
        /// </summary>
        /// <param name="material"></param>
        /// <param name="texture"></param>
        void replaceTexture(Material material, Texture2D texture, Texture2D normal)
        {
            if (material == null)
            {
                return;
            }

            // Renderer materials match when their _MainTex is the same texture object as the
            // reference's. If the reference has no main texture, nothing changes.
            var rendererTex = material.GetTexture("_MainTex");
            if (rendererTex == null)
            {
                return;
            }

            var renderers = gameObject.GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers)
            {
                var materials = renderer.materials;
                if (materials != null)
                {
                    foreach (var ren_mat in materials)
                    {
                        if (ren_mat == null)
                        {
                            continue;
                        }
                        if (ren_mat.GetTexture("_MainTex") == rendererTex)
                        {
                            if (texture != null)
                            {
                                ren_mat.SetTexture("_MainTex", texture);
                            }
                            if (normal != null)
                            {
                                ren_mat.SetTexture("_BumpMap", normal);
                            }
                        }
                    }
                    // Assigning the array back applies the edited per-renderer material instances.
                    renderer.materials = materials;
                }
            }
        }

        /// <summary>
        /// マテリアルをコピーする
        /// </summary>
        /// <param name="dst"></param>
        /// <param name="src"></param>
        void copyMaterial(Material dst, Material src)
        {
            if (dst == null || src == null)
            {
                return;
            }

            // Matching uses the main texture of dst, the reference material, not that of src.
            var rendererTex = dst.GetTexture("_MainTex");
            if (rendererTex == null)
            {
                return;
            }

            var renderers = gameObject.GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers)
            {
                var materials = renderer.materials;
                if (materials != null)
                {
                    foreach (var ren_mat in materials)
                    {
                        if (ren_mat == null)
                        {
                            continue;
                        }
                        if (ren_mat.GetTexture("_MainTex") == rendererTex)
                        {
                            // Saves the renderer's own _BumpMap before the shader change and
                            // CopyPropertiesFromMaterial, then restores it with the original
                            // _MainTex. Only the shader and the remaining properties come from
                            // src.
                            var normal = ren_mat.GetTexture("_BumpMap");
                            ren_mat.shader = Util.GetShader(src.shader);
                            ren_mat.CopyPropertiesFromMaterial(src);
                            ren_mat.SetTexture("_MainTex", rendererTex);
                            ren_mat.SetTexture("_BumpMap", normal);
                        }
                    }
                    renderer.materials = materials;
                }
            }
        }
    }
}
