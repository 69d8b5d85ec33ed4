/*
 * Scene controller that, while its TransitionLeader reports loading, sets the basic background and
 * match BGM, then reuses a TBnxCardSelectBaseObj already placed under _root or, if there is none,
 * loads its prefab from the asset bundle and instantiates it there. It then calls Setup on the
 * base and clears the loading flag. The transition callbacks refresh the base's availability once
 * the scene has fully appeared, and re-enable menu interaction when the scene starts to leave.
 */
using System.Collections;
using UnityEngine;
using Ws;

[RequireComponent(typeof(TransitionLeader))]
public class TBnxCardSelectController : MonoBehaviour, ISceneInfo.BackKey
{
    [SerializeField]
    private GameObject _root = null;

    private TransitionLeader _leader = null;

    private TBnxCardSelectBaseObj _base = null;


    /// <summary>
    /// Reports the back key as enabled for this scene.
    /// </summary>
    bool ISceneInfo.BackKey.Enable()
    {
        return true;
    }

    private void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    private IEnumerator Start()
    {
        _leader.IsLoading = true;

        SingletonMonoBehaviour<BgManager>.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, true, true);

        SoundManager.PlayBgm(SoundManager.BGM_TYPE.ElevenMatch);

        // テスト用ベース画面
        {
            // A base already under _root takes precedence, so a scene that places one directly
            // skips the bundle load entirely.
            TBnxCardSelectBaseObj testBase = _root.transform.GetComponentInChildren<TBnxCardSelectBaseObj>();
            if (testBase != null)
            {
                _base = testBase;
            }
            else
            {
                var ansyc = AsBundleManager.LoadAssetAsync("ws/menu/match/tb/menu_match_tb_eleven_match", typeof(TBnxCardSelectBaseObj).ToString(), typeof(GameObject));
                yield return ansyc;
                GameObject prefab = ansyc.GetAsset<GameObject>();
                AsBundleManager.UnloadAssetBundle("ws/menu/match/tb/menu_match_tb_eleven_match");

                GameObject go = Instantiate(prefab, _root.transform, false);
                _base = go.GetComponent<TBnxCardSelectBaseObj>();
            }
        }

        _base.Setup();

        _leader.IsLoading = false;
    }

    private void OnAppearSceneStart()
    {

    }

    private void OnAppearSceneEnd()
    {
        _base.UpdateAvailableStatus();
    }

    private void OnDisappearSceneStart()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(true);
    }

    private void OnDisappearSceneEnd()
    {

    }
}
