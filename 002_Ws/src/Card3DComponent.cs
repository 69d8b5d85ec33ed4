/*
 * Puts player and background textures and an optional glitter sprite on a 3D card. Any renderer
 * that is not assigned is skipped.
 */
using UnityEngine;

/// <summary>
/// 3Dのカード: 選手と背景の絵、キラの絵. スキルのエフェクトは Effect の位置に出す
/// </summary>
public class Card3DComponent : MonoBehaviour
{
	public GameObject Effect;

	[SerializeField]
	private Renderer _PlayerRenderer;
	[SerializeField]
	private Renderer _BgRenderer;
	[SerializeField]
	private SpriteRenderer _Glitter;

	public void SetCardImage(Texture2D playerImage, Texture2D bgImage)
	{
		if (_PlayerRenderer != null && _PlayerRenderer.sharedMaterial != null)
		{
			// The shared material is changed, so every renderer that uses the same material shows
			// the new texture.
			_PlayerRenderer.sharedMaterial.SetTexture("_MainTex", playerImage);
		}
		if (_BgRenderer != null && _BgRenderer.sharedMaterial != null)
		{
			_BgRenderer.sharedMaterial.SetTexture("_MainTex", bgImage);
		}
	}

	/// <summary>キラの絵. null ならキラ無し</summary>
	public void SetCardGlitter(Sprite glitter)
	{
		if (_Glitter != null)
		{
			_Glitter.sprite = glitter;
			_Glitter.enabled = glitter != null;
		}
	}
}
