/*
 * Scene controller for the coin reward screen. On Start it marks the TransitionLeader as loading,
 * sets the basic background, reuses a TBnxCoinRewardBaseObj already under _root or loads and
 * instantiates its prefab from the asset bundle, runs Setup and clears the loading flag. When the
 * scene begins to appear it hides the menu header and footer. Once it has fully appeared it starts
 * the coin production.
 */
using System.Collections;
using UnityEngine;
using Ws;

[RequireComponent(typeof(TransitionLeader))]
public class TBnxCoinRewardController : MonoBehaviour, ISceneInfo.BackKey
{
    [SerializeField]
    private GameObject _root = null;

    private TransitionLeader _leader = null;

    private TBnxCoinRewardBaseObj _base = null;


    /// <summary>
    /// Reports the back key as disabled for this scene.
    /// </summary>
    bool ISceneInfo.BackKey.Enable()
    {
        return false;
    }

    private void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    private IEnumerator Start()
    {
        _leader.IsLoading = true;

        SingletonMonoBehaviour<BgManager>.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, true, true);

        // テスト用ベース画面
        {
            TBnxCoinRewardBaseObj testBase = _root.GetComponentInChildren<TBnxCoinRewardBaseObj>();
            if (testBase != null)
            {
                _base = testBase;
            }
            else
            {
                var ansyc = AsBundleManager.LoadAssetAsync("ws/menu/match/tb/menu_match_tb_eleven_match", "TBnxCoinRewardBaseObj", typeof(GameObject));
                yield return ansyc;
                GameObject prefab = ansyc.GetAsset<GameObject>();
                GameObject go = Instantiate(prefab, _root.transform, false);
                _base = go.GetComponent<TBnxCoinRewardBaseObj>();

                AsBundleManager.UnloadAssetBundle("ws/menu/match/tb/menu_match_tb_eleven_match");
            }
        }

        _base.Setup();

        _leader.IsLoading = false;
    }

    private void OnAppearSceneStart()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(false);
        SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(false);
    }

    private void OnAppearSceneEnd()
    {
        // The production, including its one-second delay, starts only after the appear transition
        // has ended.
        _base.StartProduction();
    }

    private void OnDisappearSceneStart()
    {

    }

    private void OnDisappearSceneEnd()
    {

    }
}
