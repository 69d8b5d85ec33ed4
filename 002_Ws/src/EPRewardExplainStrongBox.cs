/*
 * One norma box. Setup starts a coroutine that hides the object's Image and loads a frame sprite
 * named after the box number from the reward bundle. It then shows the sprite with the EP text,
 * and finally asks the StrongBoxImageLoader to load the box image.
 */
using UnityEngine;
using System.Collections;
using Ws;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// 表示処理群
/// </summary>
[RequireComponent(typeof(UnityEngine.UI.Image))]
public class EPRewardExplainStrongBox : MonoBehaviour
{
	//==============================
	// Property
	//==============================
	private readonly string BUNDLE_PATH = "ws/menu/match/ep/menu_match_ep_reward";
	/// <summary>
	/// {0:d3} pads to three digits, so box 7 gives Menu_img_flame_007.
	/// </summary>
	private readonly string ASSET_BASE = "Menu_img_flame_{0:d3}";

	private uint	_ep;

	[SerializeField]
	private StrongBoxImageLoader	boxLoader;
	[SerializeField]
	private Image	epIcon;
	[SerializeField]
	private Text	epText;

	//----------
	public void Setup(CSDEF.REWARD.BOX box, uint ep)
	{
		StartCoroutine(loadBoxProc(box, ep));
	}

	//----------
	private IEnumerator loadBoxProc(CSDEF.REWARD.BOX box, uint ep)
	{
		Image img = GetComponent<Image>();
		// The image stays hidden while its sprite loads.
		img.enabled = false;

		Sprite spr = null;
		// For NONE, or when no load operation comes back, the sprite stays null but the image is
		// still enabled.
		if (box != CSDEF.REWARD.BOX.NONE) {
			string asset = string.Format(ASSET_BASE, (int)box);
			var async = AsBundleManager.LoadAssetAsync(BUNDLE_PATH, asset, typeof(Sprite));
			if (async != null) {
				yield return StartCoroutine(async);
				spr = async.GetAssetSprite();
			}
		}

		img.sprite = spr;
		img.enabled = true;

		epText.text = ep.ToString();
		epIcon.enabled = true;
		epText.enabled = true;

		_ep = ep;
		boxLoader.LoadAsync(box, false);
	}
}
