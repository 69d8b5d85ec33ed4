/*
 * Scene controller for the gacha menu. Its Start coroutine shows the loading indicator, plays the
 * main menu BGM and sets the background sprite from a bundle. It then uses a GachaMenuBaseObj
 * already under _root or instantiates one from an asset bundle, and calls its Setup. Appear
 * callbacks turn on the header and footer and keep the menu locked until the first-explain
 * sequence finishes; after that the base object and the menu are unlocked. The back key is
 * forwarded to the base object, or an error sound plays while it is busy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using USnd;
using Ws;
using Ws.Net;
using Ws.Net.Mode.Gacha;
using Ws.WorkData.Mode.Gachas;

[RequireComponent(typeof(TransitionLeader))]
public class GachaMenuController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
  private const uint FIRST_EXPLAIN_ID = 25;

  [SerializeField]
  private GameObject _root;

  private TransitionLeader _leader;

  private GachaMenuBaseObj _base;


  private readonly string BUNDLE_PATH = "ws/menu/gacha/ws_menu_gacha";
  private readonly string ASSET_NAME = "GachaMenuBaseObj";

  bool ISceneInfo.BackKey.Enable() => true;

  private void Awake()
  {
    this._leader = this.GetComponent<TransitionLeader>();
  }

	private IEnumerator Start()
  {
    // インジケータ表示を有効化
    _leader.IsLoading = true;

    SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);

    {
      var asyncBg = AsBundleManager.LoadAssetAsync("ws/menu/gacha/ws_menu_gacha", "gacha_img_bg_etc", typeof(Sprite));
      yield return asyncBg;
      var bgSpr = asyncBg.GetAssetSprite();
      SingletonMonoBehaviour<BgManager>.Instance.SetBg(bgSpr, true, false);
      // The bundle is unloaded right after taking the sprite; the prefab branch below loads the
      // same bundle path again.
      AsBundleManager.UnloadAssetBundle("ws/menu/gacha/ws_menu_gacha");
    }

    // A base object already placed under _root takes precedence over loading the prefab.
    var testBase = this._root.transform.GetComponentInChildren<GachaMenuBaseObj>();
    if (testBase != null)
    {
      this._base = testBase;
    }
    else
    {
      var asyncBase = AsBundleManager.LoadAssetAsync(BUNDLE_PATH, ASSET_NAME, typeof(GameObject));
      yield return asyncBase;
      var prefab = asyncBase.GetAsset<GameObject>();
      AsBundleManager.UnloadAssetBundle(BUNDLE_PATH);
      var goBase = UnityEngine.Object.Instantiate<GameObject>(prefab, this._root.transform, false);
      this._base = goBase.GetComponentInChildren<GachaMenuBaseObj>();
    }

    // データ確定済みで起動される前提
    // => 切り替え時のデータ構造で構成できる
    this._base.Setup();

    // インジケーター消去
    _leader.IsLoading = false;
  }

	private void OnAppearSceneStart()
  {
    SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(true);
    SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(true);
    SingletonMonoBehaviour<MenuManager>.Instance.UpdateFooterMarker();
    // ドロワーを開いている扱い => まだ表示してない
    SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(false);
  }

	private void OnAppearSceneEnd()
	{
    // The base object stays busy and the menu stays locked until this coroutine completes.
    StartCoroutine(firstExplainProc());
	}

  private IEnumerator firstExplainProc()
  {
    yield return FirstExplainManager.ShowExplain(FIRST_EXPLAIN_ID);
    this._base.OnAppearSceneEnd();
    SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(true);
  }

	private void OnDisappearSceneStart()
	{
	}

	private void OnDisappearSceneEnd()
	{
	}

	void IBackKeyMessage.OnBackKeyRecieved()
	{
    // While busy, the back key is rejected with the NG sound instead of navigating.
    if (!this._base.IsBusy)
    {
			this._base.OnBackButtonClicked();
    }
    else
    {
      AudioManager.Play(SoundManager.SE_NG);
    }
	}
}
