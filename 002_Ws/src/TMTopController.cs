/*
 * Drives the TMTop screen. On start it sends the user to another scene when TM data is absent, the
 * user has not entered, entry is not possible, or a days result or champion display is pending.
 * Otherwise it sets music and background, fetches new info, and instantiates the top prefab from
 * an asset bundle. The TransitionLeader's IsLoading flag stays true for the whole of Start and is
 * cleared before every redirect and at the end. The appear, disappear, notice and back-key
 * handlers then work on the instantiated TMTopBaseObj.
 */
using System;
using System.Collections;
using UnityEngine;
using Ws;
using Ws.Net;
using Ws.Net.Mode.Tm;

[RequireComponent(typeof(TransitionLeader))]
public class TMTopController : MonoBehaviour, Ws.ISceneInfo.BackKey, AcademyCommon.IEventNotifyOther, Ws.IBackKeyMessage
{
    [SerializeField]
    private GameObject _root;

    private TransitionLeader _leader;
    /// <summary>
    /// Stays null until the prefab loads and exposes a TMTopBaseObj. The appear and disappear
    /// handlers check for null, so they do nothing if loading failed or Start redirected early.
    /// </summary>
    private TMTopBaseObj _TMTop;

    //戻るキー有効/無効変更に伴い変更
    bool Ws.ISceneInfo.BackKey.Enable()
    {
        // Always true, so the back key is accepted here; OnBackKeyRecieved decides what a press
        // does.
        return true;
    }
    
    private void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    private IEnumerator Start()
    {
        // Subscribed before any redirect; the handler is removed only in OnDisappearSceneStart.
        SingletonMonoBehaviour<WebApiManager>.Instance.OnErrorDialogSelected += OnErrorDialogSelected;

        _leader.IsLoading = true;

        // The checks run in this order: missing data, not entered, cannot enter. The first failing
        // one picks the target scene and ends the coroutine.
        if (!TMDataManager.IsExist())
        {
            _leader.IsLoading = false;
            SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "MTHome");
            yield break;
        }

        if (!TMDataManager.work.User.Entered)
        {
            _leader.IsLoading = false;
            SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "TMEntry");
            yield break;
        }

        if (!TMDataManager.CanEnter())
        {
            _leader.IsLoading = false;
            // Unlike the two checks above, this one uses Action.Follow rather than Action.Ahead.
            SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Follow, "MTHome");
            yield break;
        }

        SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);

        TMApiManager.Reset();

        yield return TMBgManager.Instance.SetBg(TMDataManager.GetStateServer(), TMBgManager.TYPE_BACKGROUND.TOP);

        yield return TMApiManager.GetInstance().GetNewInfo();

        // Yielding a value that is not a yield instruction waits one frame before the state checks
        // below.
        yield return 1;

        // Checked only after GetNewInfo has completed; either pending display sends the user to
        // TMDaysResult instead of building the top screen.
        if (TMDataManager.NeedsDispDaysResult() || TMDataManager.NeedsDispChamp())
        {
            _leader.IsLoading = false;
            SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "TMDaysResult");
            yield break;
        }

        var asyncObj = AsBundleManager.LoadAssetAsync(TMDataManager.BUNDLE_PATH_TM_BASE, TMDataManager.ASSET_TM_TOP, typeof(GameObject));
        if (null != asyncObj)
        {
            yield return asyncObj;

            GameObject prefab = asyncObj.GetAsset<GameObject>();
            if (null != prefab)
            {
                // 演出の関係上、TMTopBaseObjから変更するとここに持ってくる
                if (!prefab.GetComponent<CanvasGroup>())
                {
                    prefab.AddComponent<CanvasGroup>();
                }
                // Alpha is set to 0 on the prefab itself, so the instance is created invisible and
                // stays hidden while Init runs. It is shown only after Init finishes.
                prefab.GetComponent<CanvasGroup>().alpha = 0;

                GameObject go = Instantiate(prefab, _root.transform, false);

                _TMTop = go.GetComponent<TMTopBaseObj>();
                if (null != _TMTop)
                {
                    yield return StartCoroutine(_TMTop.Init());
                }

                go.GetComponent<CanvasGroup>().alpha = 1;

            }

            // The bundle is unloaded once the load has been awaited, whether or not a prefab was
            // returned.
            AsBundleManager.UnloadAssetBundle(TMDataManager.BUNDLE_PATH_TM_BASE);
        }

        TMDataManager.SetLocalPushNotification();

        // Reached only on the normal path, so the lock is lifted after the top object has been
        // initialised.
        _leader.IsLoading = false;
    }

    private void OnAppearSceneStart()
    {
        
        MenuManager.Instance.SetHeaderActive(true);
        MenuManager.Instance.SetFooterActive(true);
    }
    private void OnAppearSceneEnd()
    {
        StartCoroutine(PlayOnAppearSceneEnd());
    }

    private void OnDisappearSceneStart()
    {
        // Pairs with the subscription made in Start.
        SingletonMonoBehaviour<WebApiManager>.Instance.OnErrorDialogSelected -= OnErrorDialogSelected;
        if (_TMTop != null)
        {
            _TMTop.Dispose();
        }
    }

    private void OnDisappearSceneEnd()
    {
    }

    private IEnumerator PlayOnAppearSceneEnd()
    {
        if (_TMTop != null)
        {
            _TMTop.body.dispSupporterWindow();
            // The header animation waits until the supporter window is no longer shown.
            yield return new WaitWhile(() => true == _TMTop.body.IsDispSupporterWindow());

            _TMTop.header.PlayAnimation();
        }

    }

    void AcademyCommon.IEventNotifyOther.OnRefleshMissionInfo()
    {
        _TMTop.header.UpdateAcademyNotice();
        if (_TMTop.header.isClickButton)
        {
            _TMTop.header.isClickButton = false;
        }
    }

    private void OnErrorDialogSelected(CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE btnMode)
    {
        // Only the two MOVE modes lift the loading lock; other button modes leave IsLoading
        // unchanged.
        if (btnMode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.MOVE ||
                btnMode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.MOVE_BY_SCRIPT)
        {
            //　UIロック画面を消す
            if (_leader.IsLoading == true)
                _leader.IsLoading = false;
        }
    }
    
    public void OnBackKeyRecieved()
    {
        // While the footer is visible but not interactable, the press is refused with the NG sound
        // instead of going back.
        if (MenuManager.Instance.IsFooterActive()
            && MenuManager.Instance.IsInteractable() == false)
        {
            USnd.AudioManager.Play(SoundManager.SE_NG);
            return;
        }
        SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back);
    }
}
