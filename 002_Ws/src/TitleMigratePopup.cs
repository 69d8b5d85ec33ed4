using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using USnd;

public class TitleMigratePopup : PopupBase
{
    private const float SCHEME_CHECK_SEC = 3f;

    [SerializeField]
    private WindowAction _window;
    [SerializeField]
    private CanvasGroup _cvg;
    [SerializeField]
    private Button _osButton;
    [SerializeField]
    private ImageSelecter _osIcon;
    [SerializeField]
    private Text _osText;
    [SerializeField]
    private GameObject _playerIdRootObj;
    [SerializeField]
    private Text _playerIdText;

    /// <summary>ポップアップ表示フラグ.</summary>
    public bool IsBusy { get; private set; }

    /// <summary>non-active へ遷移開始フラグ.</summary>
    public bool IsActive { get; private set; }

    /// <summary>移行タイプ.</summary>
    public Type MigrateType { get; private set; }

    /// <summary>移行タイプ.</summary>
    public enum Type
    {
        None,
        GarvetraId,
        OsId,
        PlayerId,
    }

    /// <summary>GARVETRA ID.</summary>
    public string GarvetraId
    {
        get { return _garvetraId; }
    }
    private string _garvetraId = string.Empty;

    public string PlayerId
    {
        get { return (_playerIdText != null) ? _playerIdText.text : string.Empty; }
    }

    private const int WINDOW_HEIGHT_FULL = 800;
    private const int WINDOW_HEIGHT_NO_RECOVER = 680;

    public void Clear()
    {
        MigrateType = Type.None;
        _garvetraId = string.Empty;
    }

    /// <summary>
    /// 初期設定.
    /// </summary>
    public void Setup()
    {
        MigrateType = Type.None;
        IsBusy = false;
        IsActive = false;
        _garvetraId = string.Empty;
        _window.SetActive(false);
        _cvg.interactable = true;

        _osButton.interactable = false;
        _osIcon.Value = 0;
        _osText.text = string.Empty;

        // OSごとに表示内容を設定
        int index = 0;
        string osText = string.Empty;
#if UNITY_IOS && !UNITY_EDITOR
        index = 0;
        osText = TextResources.GetText("TXT_TITLE__OS_IOS");
#else
        index = 1;
        osText = TextResources.GetText("TXT_TITLE__OS_ANDROID");
#endif
        _osButton.interactable = (index > 0);
        _osIcon.Value = index;
        _osText.text = osText;

        bool is_debug = UnityEngine.Debug.isDebugBuild;
        if (!is_debug && _playerIdRootObj != null)
        {
            _playerIdText = null;
            Destroy(_playerIdRootObj);
            _playerIdRootObj = null;
        }

        //高さ調節
        RectTransform t = (RectTransform)_window.transform;
        t.sizeDelta = new Vector2(t.sizeDelta.x, (float)(is_debug ? WINDOW_HEIGHT_FULL : WINDOW_HEIGHT_NO_RECOVER));
    }

    /// <summary>
    /// ポップアップを開く.
    /// </summary>
    public void Open()
    {
        if (IsBusy == false)
        {
            IsBusy = true;
            IsActive = true;
            MigrateType = Type.None;
            _garvetraId = string.Empty;
            StartCoroutine(openProc());
        }
    }

    /// <summary>
    /// ポップアップを閉じる.
    /// </summary>
    private void close()
    {
        if (IsBusy == false)
        {
            IsBusy = true;
            StartCoroutine(closeProc());
        }
    }

    /// <summary>
    /// ポップアップ表示.
    /// </summary>
    private IEnumerator openProc()
    {
        _window.Open();
        yield return new WaitWhile(() => _window.IsBusy);

        IsBusy = false;
    }

    /// <summary>
    /// ポップアップ非表示.
    /// </summary>
    private IEnumerator closeProc()
    {
        _window.Close();
        yield return new WaitWhile(() => _window.IsBusy);

        IsBusy = false;
        IsActive = false;
    }

    /// <summary>
    /// GARVETRA ID入力.
    /// </summary>
    public void OnClickBtnGarvetraId()
    {
        if (!IsBusy && MigrateType == Type.None)
        {
            AudioManager.Play(Ws.SoundManager.SE_OK, -1);
            IsBusy = true;
            _cvg.interactable = false;
            StartCoroutine(garvetraIdCheckProc());
        }
    }
    private IEnumerator garvetraIdCheckProc()
    {
        // 端末のネットワーク状態確認
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // HTTP通信NGエラーダイアログ
            string errMsg = TextResources.GetText("WEBPAGE_ERROR__CLI_POPUP");
            DialogManager.Instance.ShowDialog(errMsg, DialogManager.TemplateType.OkOnly, string.Empty, null);
            yield return new WaitWhile(() => DialogManager.Instance.IsActive());

            IsBusy = false;
            _cvg.interactable = true;
            yield break;
        }

        // WEBブラウザからKONAMI IDログイン
        {
            // 認可コード取得URLにブラウザで飛ばす
            string url = Constants.GarvetraId.GetGarvetraIdURL(Constants.GarvetraId.EntryState.GetId);
            UnityEngine.Debug.Log("GARVETRA_ID URL: " + url);
            Application.OpenURL(url);
            yield return null;

            // アプリ戻ってくるまで待つ
            _garvetraId = string.Empty;
            float checkTimer = 0f;
            while (true)
            {
                string param = IntentPlugin.Instance.GetInitializeUrl();
                if (string.IsNullOrEmpty(param))
                {
                    // WebViewManagerが開いていたらタイマー延長
                    if (WebViewManager.IsWebViewOpen())
                    {
                        checkTimer = 0f;
                    }
                    else
                    {
                        checkTimer += Time.deltaTime;
                    }

                    // スキーマチェック限界値に達したらありえないエラー対処
                    if (checkTimer >= SCHEME_CHECK_SEC)
                    {
                        UnityEngine.Debug.LogWarning("@CODE_ERROR: Empty Param");
                        break;
                    }
                    yield return null;
                    continue;
                }
                    
                if (param.Contains("jp.garvetra.wecc://konamiid?code="))
                {
                    // ブラウザ終了
                    WebViewManager.OnClose();
                    // 認可コードを抽出(文字列=を区切り文字として文字列加工)
                    char[] delimiterChars = { '=' };
                    string[] res = param.Split(delimiterChars);
                    if (res.Length == 2)
                    {
                        _garvetraId = res[1];
                    }
                }

                if (string.IsNullOrEmpty(_garvetraId))
                {
                    // 認可コードのエラー
                    UnityEngine.Debug.LogWarningFormat("@CODE_ERROR: [{0}]", param);
                }
                break;
            }
            IntentPlugin.Instance.ClearInitializeUrl();
        }

        // 作業完了.
        {
            IsBusy = false;
            _cvg.interactable = true;

            if (!string.IsNullOrEmpty(_garvetraId))
            {
                UnityEngine.Debug.Log("@CODE: received");
                MigrateType = Type.GarvetraId;
                close();
            }
        }
    }

    /// <summary>
    /// OS ID入力.
    /// </summary>
    public void OnClickBtnOsId()
    {
        if (!IsBusy && MigrateType == Type.None)
        {
            AudioManager.Play(Ws.SoundManager.SE_OK, -1);
            MigrateType = Type.OsId;
            close();
        }
    }
    
    /// <summary>
    /// プレイヤーID入力.
    /// </summary>
    public void OnClickBtnPlayerId()
    {
        if (!IsBusy && MigrateType == Type.None)
        {
            AudioManager.Play(Ws.SoundManager.SE_OK, -1);
            MigrateType = Type.PlayerId;
            close();
        }
    }

    /// <summary>
    /// 戻るボタン押下.
    /// </summary>
    public void OnClickBtnBack()
    {
        if (!IsBusy && MigrateType == Type.None)
        {
            AudioManager.Play(Ws.SoundManager.SE_CANCEL, -1);
            MigrateType = Type.None;
            close();
        }
    }

    ////////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////

    public override void OnBackKeyRecieved()
    {
        if (!IsBusy && MigrateType == Type.None)
        {
            OnClickBtnBack();
        }
        else
        {
            AudioManager.Play(Ws.SoundManager.SE_NG, -1);
        }
    }
}
