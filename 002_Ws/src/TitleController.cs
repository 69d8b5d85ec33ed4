/*
 * Drives the title scene. Start shows the player ID, version and debug info and sets the
 * background. It then uses a TitleBaseObj already under _root, or loads one from an asset bundle,
 * and calls its Setup. While this runs the spinner is shown and the TransitionLeader is flagged as
 * loading. The back key is forwarded to the TitleBaseObj unless it reports busy, and the
 * TitleBaseObj can ask for the player ID label to be redrawn through the IEventNotify callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Garvetra.WT.WebApi;
using AssetBundles;
using Ws;
using USnd;

[RequireComponent(typeof(TransitionLeader))]
public class TitleController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage, TitleBaseObj.IEventNotify
{
    private const string BUNDLE_PATH = "ws/ws_title";

    [SerializeField]
    private GameObject _root;

    private TransitionLeader _leader = null;
    private TitleBaseObj _base = null;

    [SerializeField]
    private Text _textPlayerId;
    [SerializeField]
    private Text _textVersion;
    [SerializeField]
    private Text _textInfo;
	
    bool ISceneInfo.BackKey.Enable() { return true; }

    private void Awake()
    {
        // RequireComponent guarantees this component exists, so no null check follows.
        _leader = GetComponent<TransitionLeader>();
    }

    private IEnumerator Start()
    {
        SpinnerManager.Instance.StartSpinner();
        _leader.IsLoading = true;

        // PlayerId取得
        TitleCommon.PlayerId = UserSaveData.LoadPlayerId();
        
        // PlayerId表示
        showPlayerId();

        // バージョン表示
        showVersion();

        // リビジョン表示
        showInformation();

        // バックグラウンド設定
        BgManager.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic2, true, true);

        // A TitleBaseObj already placed under _root takes priority; the bundle is loaded only when
        // none is found.
        TitleBaseObj testBase = _root.GetComponentInChildren<TitleBaseObj>();
        if (testBase != null)
        {
            _base = testBase;
        }
        else
        {
            AssetBundleLoadAssetOperation rop = AsBundleManager.LoadAssetAsync(BUNDLE_PATH, typeof(TitleBaseObj).ToString(), typeof(GameObject));
            // Yielding the operation suspends Start until the asset load finishes.
            yield return rop;

            // ロードしたGameObjectをインスタンス化
            GameObject prefab = rop.GetAsset<GameObject>();
            GameObject go = Instantiate(prefab, _root.transform, false);
            _base = go.GetComponent<TitleBaseObj>();

            // The bundle is unloaded right after instantiation, while the spawned object keeps
            // being used as _base.
            AsBundleManager.UnloadAssetBundle(BUNDLE_PATH);
        }

        // Setup runs for both the found and the loaded object, before the loading flag and spinner
        // are cleared.
        _base.Setup();
        
        _leader.IsLoading = false;
        SpinnerManager.Instance.StopSpinner();
    }

    private void OnAppearSceneStart()
    {
        MenuManager.Instance.SetHeaderActive(false);
        MenuManager.Instance.SetFooterActive(false);
        FadeManager.FadeIn(0.5f);
    }

    private void OnAppearSceneEnd()
    {
    }

    private void OnDisappearSceneStart()
    {
    }

    private void OnDisappearSceneEnd()
    {
    }

    private void showPlayerId()
    {
        string playerId = TitleCommon.PlayerId;
        if (string.IsNullOrEmpty(playerId))
        {
            _textPlayerId.gameObject.SetActive(false);
        }
        else
        {
            _textPlayerId.gameObject.SetActive(true);
            // The numeric user ID is read only in debug builds; elsewhere it is 0, which selects
            // the plain format. For example, player ID "ABC" with user ID 42 in a debug build
            // shows "UserID:ABC(42)".
            ulong userId = UnityEngine.Debug.isDebugBuild ? WorkData.Work.User.UserId : 0ul;
            if (userId != 0ul)
            {
                _textPlayerId.text = string.Format("UserID:{0}({1})", playerId, userId);
            }
            else
            {
                _textPlayerId.text = string.Format("UserID:{0}", playerId);
            }
        }
    }

    private void showVersion()
    {
        // An empty Application.version hides the label instead of showing a bare "Ver:".
        if (string.IsNullOrEmpty(Application.version))
        {
            _textVersion.gameObject.SetActive(false);
        }
        else
        {
            _textVersion.gameObject.SetActive(true);
            _textVersion.text = string.Format("Ver:{0}", Application.version);
        }
    }

    private void showInformation()
    {
        // Only debug builds with a bound _textInfo change the label; otherwise it is left
        // untouched.
        if (_textInfo != null && UnityEngine.Debug.isDebugBuild)
        {
            TextAsset ta = Resources.Load("svn_info") as TextAsset;
            if (ta != null)
            {
                string url = WTClientConfig.Url;
                string rev = string.Empty;
                string ver_date = string.Empty;
                string build_date = string.Empty;
                SystemPlugin sp = SystemPlugin.Instance;
                string deviceName = sp.GetDeviceName();
                string osVer = sp.GetOsVersion();

                IList svn_info;
                // The resource is parsed as a JSON array of objects. Keys are read from every
                // entry, so a later entry overrides an earlier one.
                svn_info = (IList)MiniJSON.Json.Deserialize(ta.ToString());
                foreach (IDictionary result in svn_info)
                {
                    if (result.Contains("version_name")) {
                        rev = (string)result["version_name"];
                    }
                    if (result.Contains("version_date")) {
                        ver_date = (string)result["version_date"];
                    }
                    if (result.Contains("build_date")) {
                        build_date = (string)result["build_date"];
                    }
                }

                // The first matching substring of the server URL replaces it with a fixed
                // environment label; an unmatched URL is shown as it is.
                if (url.Contains("dev"))
                {
                    url = "[ 開発環境 ]";
                }
                else if (url.Contains("chk"))
                {
                    url = "[ QC環境 ]";
                }
                else if (url.Contains("beta"))
                {
                    url = "[ 本番サポート環境 ]";
                }
                else if (url.Contains("stg"))
                {
                    url = "[ STG環境 ]";
                }

                // Single quotes are stripped from the three values before formatting.
                rev = rev.Replace("'", string.Empty);
                ver_date = ver_date.Replace("'", string.Empty);
                build_date = build_date.Replace("'", string.Empty);
                string text = string.Format("環境:{0}\nリビジョン:{1} ({2})\nビルド日時:{3}\n端末名:{4} ({5})", url, rev, ver_date, build_date, deviceName, osVer);

                _textInfo.gameObject.SetActive(true);
                _textInfo.text = text;
            }
            else
            {
                _textInfo.gameObject.SetActive(false);
            }
        }
    }

    void IBackKeyMessage.OnBackKeyRecieved()
    {
        // While the TitleBaseObj is busy, the back key is refused with the rejection sound.
        if (_base.IsBusy)
        {
            AudioManager.Play(SoundManager.SE_NG, -1);
        }
        else
        {
            _base.OnBackButtonClicked();
        }
    }

    void TitleBaseObj.IEventNotify.OnUpdatePlayerId()
    {
        // This re-reads TitleCommon.PlayerId, so the caller must update it before notifying.
        showPlayerId();
    }
}
