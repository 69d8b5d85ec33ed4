/*
 * Scene controller for the post-match reward screen. Start marks the scene as loading, sets the
 * background and music, then uses a TBnxRewardReceiveBaseObj under _root or loads its prefab from
 * an asset bundle, instantiates it and unloads the bundle. After that it calls Setup. Once the
 * appear transition ends, the production starts, and the back key acts as the OK button or plays
 * an error sound while the base is busy.
 */
using UnityEngine;
using System.Collections;
using Ws;
using USnd;
using AssetBundles;

[RequireComponent(typeof(TransitionLeader))]
public class TBnxRewardReceiveController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
  [SerializeField]
  private GameObject _root;

  private TransitionLeader _leader;
  private TBnxRewardReceiveBaseObj _base;

  bool ISceneInfo.BackKey.Enable()
  {
    return true;
  }

  void Awake()
  {
    _leader = GetComponent<TransitionLeader>();
  }

  IEnumerator Start()
  {
    _leader.IsLoading = true;

    SingletonMonoBehaviour<BgManager>.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, true, true);
    SoundManager.PlayBgm(SoundManager.BGM_TYPE.MatchResult);

    // An instance already placed under _root is used directly, and the bundle is loaded only when
    // none exists.
    var testBase = _root.GetComponentInChildren<TBnxRewardReceiveBaseObj>();
    if (testBase != null)
    {
      _base = testBase;
    }
    else
    {
      var target = typeof(TBnxRewardReceiveBaseObj);
      AssetBundleLoadAssetOperation request = AsBundleManager.LoadAssetAsync("ws/menu/match/tb/menu_match_tb_eleven_match", target.ToString(), typeof(GameObject));
      yield return request;

      GameObject prefab = request.GetAsset<GameObject>();
      GameObject go = Instantiate(prefab, _root.transform, false);
      _base = go.GetComponent<TBnxRewardReceiveBaseObj>();
      AsBundleManager.UnloadAssetBundle("ws/menu/match/tb/menu_match_tb_eleven_match");
    }
    _base.Setup();

    _leader.IsLoading = false;
  }

  void OnAppearSceneStart()
  {
    SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(false);
    SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(false);
  }

  void OnAppearSceneEnd()
  {
    // _base is set in Start, so this relies on Start having completed before the appear transition
    // ends.
    _base.StartProduction();
  }

  void OnDisappearSceneStart()
  {

  }

  void OnDisappearSceneEnd()
  {

  }

  void IBackKeyMessage.OnBackKeyRecieved()
  {
    if (_base.IsBusy)
    {
      AudioManager.Play(SoundManager.SE_NG);
    }
    else
    {
      _base.OnOkButtonClicked();
    }
  }
}
