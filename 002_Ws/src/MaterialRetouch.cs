/*
 * At startup, looks up again by name the shader of each material on this object's Renderers and on
 * the RawImage and Image components below it. A name that Shader.Find cannot resolve is logged and
 * replaced with Legacy Shaders/Diffuse.
 */
using UnityEngine;
using UnityEngine.UI;

// シェーダーを"Legacy Shaders/."配下に変換
public class MaterialRetouch : MonoBehaviour {

    void Start() {
        // Renderer
        Renderer[] renderers = this.GetComponents<Renderer>();
        foreach (var renderer in renderers) {
            // Material
            Material[] mats = renderer.sharedMaterials;
            if (mats.Length > 0) {
                foreach (var mat in mats) {
                    if (mat != null) {

                        // シェーダーを変換
                        mat.shader = GetShader(mat.shader.name);
                    }
                }
            }
            renderer.sharedMaterials = mats;
        }

        // RawImage
        RawImage[] rawImages = this.gameObject.GetComponentsInChildren<RawImage>();
        foreach (var image in rawImages) {
            Material mat = image.material;
            if (mat != null) {
                // シェーダーを変換
                mat.shader = GetShader(mat.shader.name);
                image.material = mat;
            }
        }

        // Image
        Image[] images = this.gameObject.GetComponentsInChildren<Image>();
        foreach (var image in images) {
            Material mat = image.material;
            if (mat != null) {
                // シェーダーを変換
                mat.shader = GetShader(mat.shader.name);
                image.material = mat;
            }
        }
    }

    // シェーダー検出系
    Shader GetShader(string shaderName) {

        // Shader.Find returns null when no loaded shader has that name, which triggers the
        // fallback.
        Shader shader = Shader.Find(shaderName);
        
        if (shader == null) {
            Debug.LogError("Shader:" + shaderName + " is not found.");
            shader = Shader.Find("Legacy Shaders/Diffuse");
        }

        return shader;
    }
}
