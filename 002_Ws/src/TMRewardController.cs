/*
 * Loads and shows the tournament reward screen, and sends scene events and back-key presses to the
 * loaded reward panel. Start hooks the web API error-dialog event and raises the TransitionLeader
 * loading flag. It then plays the menu BGM, resets the API manager, waits for the background and
 * for fresh info, and loads the reward prefab from an asset bundle. The prefab is instantiated
 * under _root with its CanvasGroup alpha at 0, awaits the panel's Init, and is then revealed.
 * OnDisappearSceneStart undoes the event hook and disposes the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ws;

[RequireComponent(typeof(TransitionLeader))]
public class TMRewardController : MonoBehaviour, Ws.ISceneInfo.BackKey, Ws.IBackKeyMessage
{
    /// <summary>
    /// シーン制御とレンダリングのルートとなるゲームオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _root;
    private TransitionLeader _leader;
    private TMRewardBaseObj _TMReward;

    /// <summary>
    /// Back-key handling is requested for this scene in every state.
    /// </summary>
    bool Ws.ISceneInfo.BackKey.Enable()
    {
        return true;
    }

    void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    IEnumerator Start()
    {
        SingletonMonoBehaviour<Ws.Net.WebApiManager>.Instance.OnErrorDialogSelected += this.OnErrorDialogSelected;
        // The flag stays raised until the end of Start, or until OnErrorDialogSelected lowers it
        // early.
        _leader.IsLoading = true;

        Ws.SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);

        TMApiManager.Reset();

        // 背景画像を取得する
        yield return SingletonMonoBehaviour<Ws.TMBgManager>.Instance.SetBg(
            TMDataManager.GetStateServer(),
            Ws.TMBgManager.TYPE_BACKGROUND.REWARD);

        yield return TMApiManager.GetInstance().GetNewInfo();
        // Yielding a plain value makes the coroutine wait one frame before the asset load starts.
        yield return 1;

        var asyncObj = AsBundleManager.LoadAssetAsync(TMDataManager.BUNDLE_PATH_TM_BASE, TMDataManager.ASSET_TM_REWARD, typeof(GameObject));
        if (asyncObj != null)
        {
            yield return asyncObj;
            GameObject prefab = asyncObj.GetAsset<GameObject>();
            if (prefab != null)
            {
                {
                    // The alpha is set on the loaded prefab, adding a CanvasGroup first if it has
                    // none, so the clone starts invisible and stays hidden while Init runs.
                    if (!prefab.GetComponent<CanvasGroup>())
                    {
                        prefab.AddComponent<CanvasGroup>();
                    }
                    prefab.GetComponent<CanvasGroup>().alpha = 0f;
                }

                GameObject go = (GameObject)GameObject.Instantiate(prefab, _root.transform, false);
                _TMReward = go.GetComponent<TMRewardBaseObj>();
                // If the clone has no TMRewardBaseObj, Init is skipped and back keys and Dispose
                // reach nothing, but the clone is still revealed below.
                if( _TMReward != null)
                {
                    yield return _TMReward.Init();
                }

                {
                    go.GetComponent<CanvasGroup>().alpha = 1f;
                }
            }
            // The bundle is unloaded only after the instance exists. If LoadAssetAsync returned
            // null, nothing is shown and only the loading flag is cleared.
            AsBundleManager.UnloadAssetBundle(TMDataManager.BUNDLE_PATH_TM_BASE);
        }

        _leader.IsLoading = false;
    }

    void OnAppearSceneStart()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(true);
        SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(true);
    }

    void OnAppearSceneEnd()
    {

    }

    void OnDisappearSceneStart()
    {
        // Removes the handler that Start added, so the singleton no longer calls into this scene.
        SingletonMonoBehaviour<Ws.Net.WebApiManager>.Instance.OnErrorDialogSelected -= this.OnErrorDialogSelected;

        if (_TMReward != null)
        {
            _TMReward.Dispose();
        }
    }

    void OnDisappearSceneEnd()
    {

    }


    public void OnBackKeyRecieved()
    {
        // While the footer is shown but the menu is locked, the key only plays the NG sound and is
        // not forwarded.
        if (SingletonMonoBehaviour<MenuManager>.Instance.IsFooterActive()
            && !SingletonMonoBehaviour<MenuManager>.Instance.IsInteractable())
        {
            USnd.AudioManager.Play(SoundManager.SE_NG, -1f);
            return;
        }

        if (_TMReward != null)
        {
            ((Ws.IBackKeyMessage)_TMReward).OnBackKeyRecieved();
        }
    }
    
    void OnErrorDialogSelected(CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE btnMode)
    {
        // For either move mode the loading flag is cleared, so a Start that is stuck waiting on
        // the network cannot block the scene move.
        if (btnMode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.MOVE
            || btnMode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.MOVE_BY_SCRIPT)
        {
            if (_leader.IsLoading)
            {
                _leader.IsLoading = false;
            }
        }
    }
}
