/*
 * Scene that shows the suggested users from the last EM match in a support window and lets the
 * player send support requests. Start holds the transition leader in loading state until the
 * SupportWindowPopup is found under the root, or loaded from a bundle and placed there. The popup
 * opens when the scene's appear effect ends. A plate press asks for confirmation, sends DoSupport,
 * shows a completion dialog and refreshes that plate. isRequestBusy lets only one request run at a
 * time, and while it runs the window button plays an error sound instead of leaving the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ws;
using Ws.Net;
using Ws.Net.User;


[RequireComponent( typeof( TransitionLeader ) )]
public class TBFriendRequestController : MonoBehaviour , ISceneInfo.BackKey , SupportWindowPopup.ISupportWindowNotify {
    /// <summary> サポート選択シーンのルートオブジェクト </summary>
    [SerializeField] private GameObject _root;
    // 連鎖的にロードする旨のインスペクタ
    private TransitionLeader _leader;
    // サポートウィンドウポップアップコントローラ
    private SupportWindowPopup _popup;

    // リクエストの実行中時
    private bool isRequestBusy = false;

    /// <summary>
    /// The back key is turned off, so the scene can only be left through the window button.
    /// </summary>
    bool ISceneInfo.BackKey.Enable() { return false; }

    /// <summary> 起動時 </summary>
    private void Awake() {
        _leader = GetComponent<TransitionLeader>();
    }

    /// <summary> 遷移時 </summary>
    private IEnumerator Start() {
        _leader.IsLoading = true;

        // 背景セット
        SingletonMonoBehaviour<BgManager>.Instance.SetBg( BgManager.BUNDLE_BG_ID.Basic );

        // An existing popup under the root is reused; only when there is none is the prefab
        // loaded, placed under the root and its bundle unloaded.
        var testBase = _root.GetComponentInChildren<SupportWindowPopup>();
        if( testBase != null ) {
            _popup = testBase;
        } else {
            var baseObj = AsBundleManager.LoadAssetAsync("ws/menu/menu_common", "SupportWindowPopup", typeof(GameObject));
            yield return baseObj;
            var prefab = baseObj.GetAsset<GameObject>();
            var go = GameObject.Instantiate(prefab, _root.transform, false);
            _popup = go.GetComponent<SupportWindowPopup>();
            AsBundleManager.UnloadAssetBundle( "ws/menu/menu_common" );
        }

        _leader.IsLoading = false;
    }

    // シーンアプリ開始時の演出
    private void OnAppearSceneStart() {
        SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive( false );
        SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive( false );
    }

    // シーンアプリ終了時の演出
    private void OnAppearSceneEnd() {
        var param = new SupportWindowPopup.DataParam();
        // NonSupporter mode shows the plate button only for users who are not already being
        // supported.
        param.plateMode = SupportWindowPopup.PlateMode.NonSupporter;
        param.plateButtonMode = SupportWindowPopup.ButtonMode.Support;
        param.windowButtonLabel = TextResources.GetText("TXT_SYS__OK");
        param.windowSize = SupportWindowPopup.WindowSize.Large;
        param.windowTitleLabel = TextResources.GetText("TXT_TB__00057");
        // The popup gets a deep copy, so changes made inside the window do not reach the match
        // result data.
        param.otherUsers = Ws.WorkData.Work.Result.Mode.Em.EndMatch.SupportSuggests.DeepCopy();

        _popup.Open(_root, this.gameObject, param, false);
    }

    private void OnDisappearSceneStart(){}
    private void OnDisappearSceneEnd(){}

    // ウィンドウボタンが押された
    void SupportWindowPopup.ISupportWindowNotify.OnWindowButtonClickedNotify()
    {
        if (isRequestBusy == false)
        {
            USnd.AudioManager.Play(SoundManager.SE_OK, -1);
            var data = TBElevenMatch.WORK.Local;
            // Keeps the current game mode and resets the view to None, which SetGameMode stores as
            // MatchSelect before the move to TBnxTop.
            data.SetGameMode( data.GameMode , TBElevenMatch.COMMON.ViewType.None );
            SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Follow , "TBnxTop" );
        } else
        {
            USnd.AudioManager.Play(SoundManager.SE_NG, -1);
        }
    }

    // プレートが押された
    void SupportWindowPopup.ISupportWindowNotify.OnPlateButtonClickedNotify(ulong userId)
    {
        // Presses that arrive while a request is running are ignored without a sound.
        if ( isRequestBusy != true )
        {
            USnd.AudioManager.Play(SoundManager.SE_OK, -1);
            isRequestBusy = true;
            StartCoroutine(supportRequestProc(userId));
        }
    }

    // サポートリクエストを実行する
    private IEnumerator supportRequestProc(ulong userId)
    {
        // Stays -1 until the confirm dialog reports a button; only id 1 sends the request, and any
        // other id ends the routine with nothing sent.
        int buttonId = -1;
        SingletonMonoBehaviour<DialogManager>.Instance.ShowSupportConfirm(_popup.getUserDataParam(userId),
            true,
            (id) => { buttonId = id; }
        );
        while (buttonId < 0)
        {
            yield return null;
        }

        if (buttonId == 1)
        {
            CommandResult result = null;
            WebApiManager.Request(new DoSupport { UserId = userId } , (r) => result = r);
            // Waits for the callback to deliver a result; the result itself is not read.
            while( result == null ){
                yield return null;
            }
            result = null;
            // 支援申請完了ダイアログ
            SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                TextResources.GetText("TXT_SL__00043"),
                DialogManager.TemplateType.OkOnly,
                TextResources.GetText("TXT_SL__00042")
                );
            // Waits for the completion dialog to close before the plate is refreshed.
            while (SingletonMonoBehaviour<DialogManager>.Instance.IsActive())
            {
                yield return null;
            }

            _popup.RefleshPlate( userId );
        }

        // Cleared on both the confirm and cancel paths, so the next press is accepted again.
        isRequestBusy = false;
    }
}
