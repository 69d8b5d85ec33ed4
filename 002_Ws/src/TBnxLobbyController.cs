/*
 * Scene controller for this lobby. Start holds the TransitionLeader in loading state while it gets
 * a TBnxLobbyBaseObj. It uses one already placed under _root, or loads the prefab from its asset
 * bundle and instantiates it there. Then it calls Setup. Scene transition callbacks and the back
 * key are forwarded to that base object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ws;

using AssetBundles;

[RequireComponent(typeof(TransitionLeader))]
public class TBnxLobbyController : MonoBehaviour, Ws.ISceneInfo.BackKey, Ws.IBackKeyMessage
{

    // 読み込んだBaseオブジェの入れるルート
    [SerializeField]
    private GameObject _root;

    // このクラスで一番最初に再生するやつ
    private TransitionLeader _leader;

    // 上記する各種制御を行っているプレハブ
    private TBnxLobbyBaseObj _base;

    // 戻るボタンを使えるようにするために必要
    bool Ws.ISceneInfo.BackKey.Enable()
    {
        // ラベルを持つ画面ならTrue そうでなければFalseを返す
        return true;
    }

    private void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    private IEnumerator Start()
    {
        // Kept true until the base object exists and has run Setup.
        _leader.IsLoading = true;

        SingletonMonoBehaviour<BgManager>.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, true, true);

        // Soundのジングルを再生する関数、Bgmman
        {
            SoundManager.PlayBgm(SoundManager.BGM_TYPE.ElevenMatch);
        }

        // エディタで直接参照しているならそのBase
        var testBase = _root.transform.GetComponentInChildren<TBnxLobbyBaseObj>();
        // A base object already under _root is used instead of loading from the asset bundle.
        if (testBase != null)
        {
            _base = testBase;
        }
        // 直接参照されていなければリソース中のものを参照する
        else
        {
            var async = AsBundleManager.LoadAssetAsync("ws/menu/match/tb/menu_match_tb_eleven_match", typeof(TBnxLobbyBaseObj).ToString(), typeof(GameObject));
            // The coroutine waits here until the asynchronous load finishes.
            yield return async;

            var prefab = async.GetAsset<GameObject>();
            // The bundle is unloaded once the prefab asset has been taken from it, before
            // instantiation.
            AsBundleManager.UnloadAssetBundle("ws/menu/match/tb/menu_match_tb_eleven_match");

            var go = Instantiate(prefab, _root.transform, false);

            _base = go.GetComponent<TBnxLobbyBaseObj>();
        }

        // Runs for either source, once _base has been assigned.
        _base.Setup();

        _leader.IsLoading = false;

        yield break;
    }

    void OnAppearSceneStart()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(true);
        // This scene shows the menu header but hides the footer.
        SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(false);
    }

    void OnAppearSceneEnd()
    {
        _base.OnAppearEnd();
    }

    void OnDisappearSceneStart()
    {
        _base.OnDisappearStart();
    }

    void OnDisappearSceneEnd()
    {
    }

    // 戻るボタンはコルーチンとか使えない
    void IBackKeyMessage.OnBackKeyRecieved()
    {
        // The back key cancels the base object's pending request.
        _base.CancelRequest();
    }
}
