/*
 * At Start, every material under this object's renderers, raw images and images gets the shader
 * that Util.GetShader returns for its current shader's name, looked up by that name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace match.effect
{
    class MatchEffectShaderRebinderComponent : MonoBehaviour { private void Start()
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers)
            {
                var materials = renderer.sharedMaterials;
                foreach (var mat in materials)
                {
                    // Empty material slots are skipped but stay in the array, so slot order is
                    // kept when it is written back.
                    if (mat == null) continue;
                    mat.shader = Util.GetShader(mat.shader.name);
                }

                // Assigns the edited array back to the renderer.
                renderer.sharedMaterials = materials;
            }
            
            RawImage[] images = GetComponentsInChildren<RawImage>();
            foreach (var img in images)
            {
                var mat = img.material;
                if (mat != null)

                {

                    mat.shader = Util.GetShader(mat.shader.name);
                    img.material = mat;
                }
            }
            
            // Image components get the same per-material shader swap.
            Image[] images2 = GetComponentsInChildren<Image>();
            foreach (var img in images2)
            {
                var mat = img.material;
                if (mat != null)

                {

                    mat.shader = Util.GetShader(mat.shader.name);
                    img.material = mat;
                }
            }
        }
    }
}
