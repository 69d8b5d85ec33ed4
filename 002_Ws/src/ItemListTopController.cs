/*
 * Runs the item list top scene. Start marks the TransitionLeader as loading and uses an
 * ItemListTopBaseObj already under _root; if there is none, it loads one from an asset bundle and
 * instantiates it. It then calls Setup on that object and clears the loading flag. The scene
 * appear and disappear callbacks show the header and footer, save the menu's interactable state
 * and restore it when the scene leaves.
 */
using System.Collections;
using UnityEngine;

//====================================================================================================
/// <summary>
/// アイテム一覧：TOP制御施工クラス
/// </summary>
//====================================================================================================
[RequireComponent(typeof(TransitionLeader))]
public class ItemListTopController : MonoBehaviour, Ws.ISceneInfo.BackKey
{
	/// <summary>
	/// The back key is always enabled for this scene.
	/// </summary>
	bool Ws.ISceneInfo.BackKey.Enable()
	{
		return true;
	}

	//----------------------------------------------------------------------------------------------------
	[SerializeField]
	private GameObject _root;

	private TransitionLeader _leader;
	private ItemListTopBaseObj _base;

	/// <summary>
	/// Bundle path and asset name used only when no base object exists under _root yet.
	/// </summary>
	private readonly string BUNDLE_PATH = "ws/menu/item_list/ws_menu_item_list";
	private readonly string BASE_ASSET = "ItemListTopBaseObj";

	private void Awake()
	{
		_leader = GetComponent<TransitionLeader>();
	}

	private IEnumerator Start()
	{
		// The loading flag stays set until the base object exists and its Setup has run.
		_leader.IsLoading = true;

		// 親オブジェクト探してなかったら作る
		ItemListTopBaseObj	testBase = _root.transform.GetComponentInChildren<ItemListTopBaseObj>();
		if (testBase != null) {
			_base = testBase;
		} else {
			var asyncBase = Ws.AsBundleManager.LoadAssetAsync(BUNDLE_PATH, BASE_ASSET, typeof(GameObject));
			yield return asyncBase;

			GameObject prefab = asyncBase.GetAsset<GameObject>();
			GameObject goBase = Instantiate(prefab, _root.transform, false) as GameObject;
			_base = goBase.GetComponentInChildren<ItemListTopBaseObj>();

			// The bundle is unloaded after the instance has been created from its prefab.
			Ws.AsBundleManager.UnloadAssetBundle(BUNDLE_PATH);
		}
		_base.Setup();

		_leader.IsLoading = false;
	}

	//----------------------------------------------------------------------------------------------------
	private bool _footerInteractable;

	//----------------------------------------------------------------------------------------------------
	private void OnAppearSceneStart()
	{
		// フッターのインタラクタブルとは違う！
		_footerInteractable = Ws.MenuManager.Instance.IsInteractable ();
		// The state read just above is restored in OnDisappearSceneStart; while this scene
		// appears, the menu is made non-interactable.
		Ws.MenuManager.Instance.SetHeaderActive(true);
		Ws.MenuManager.Instance.SetFooterActive(true);
		Ws.MenuManager.Instance.SetInteractable(false);
	}

	//----------------------------------------------------------------------------------------------------
	private void OnAppearSceneEnd()
	{
	}

	//----------------------------------------------------------------------------------------------------
	private void OnDisappearSceneStart()
	{
		// 表示前の状態に戻す
		Ws.MenuManager.Instance.SetInteractable(_footerInteractable);
	}

	//----------------------------------------------------------------------------------------------------
	private void OnDisappearSceneEnd()
	{
	}

}
