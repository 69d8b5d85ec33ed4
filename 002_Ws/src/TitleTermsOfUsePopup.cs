using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using USnd;

public class TitleTermsOfUsePopup : PopupBase
{
    [SerializeField]
    private WindowAction _window;
    [SerializeField]
    private Toggle _tglAgree;
    [SerializeField]
    private Button _btnNext;
	[SerializeField]
	private GameObject _btnAdIdObj;

    /// <summary>ポップアップ表示フラグ.</summary>
    public bool IsBusy { get { return _isBusy || WebViewManager.IsWebViewOpen(); } }
    private bool _isBusy = false;

    /// <summary>non-active へ遷移開始フラグ.</summary>
    public bool IsActive { get; private set; }

    /// <summary>次へ移動.</summary>
    public bool IsTermsNext { get; private set; }

    private const string CONTENT_URL = "legal/terms.php";
    private const string CURRENCY_URL = "legal/pb_terms.php";
    private const string PRIVACY_URL = "legal/privacy.php";
	private const string ADID_URL = "legal/ad_attention.php";

	private bool _agreeState = false;

	private const int WINDOW_HEIGHT_FULL = 1020;
    private const int WINDOW_HEIGHT_IOS = 900;

    /// <summary>
    /// クリア.
    /// </summary>
	public void Clear()
    {
        _agreeState = false;
        _tglAgree.isOn = false;
    }

    /// <summary>
    /// 初期設定.
    /// </summary>
    public void Setup()
    {
        IsTermsNext = false;
        _isBusy = false;
        IsActive = false;
        _window.SetActive(false);
        _agreeState = false;
        _tglAgree.isOn = false;

        int windowHeight;
        bool isAdidActive;
#if UNITY_IOS && !UNITY_EDITOR
        isAdidActive = false;
        windowHeight = WINDOW_HEIGHT_IOS;
#else
        isAdidActive = true;
        windowHeight = WINDOW_HEIGHT_FULL;
#endif
        _btnAdIdObj.SetActive(isAdidActive);
        RectTransform t = (RectTransform)_window.transform;
        t.sizeDelta = new Vector2(t.sizeDelta.x, (float)windowHeight);
    }

    /// <summary>
    /// ポップアップを開く.
    /// </summary>
    public void Open()
    {
        if (IsBusy == false)
        {
            _isBusy = true;
            IsActive = true;
            IsTermsNext = false;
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
            _isBusy = true;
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

        _isBusy = false;
    }

    /// <summary>
    /// ポップアップ非表示.
    /// </summary>
    private IEnumerator closeProc()
    {
        _window.Close();
        yield return new WaitWhile(() => _window.IsBusy);

        _isBusy = false;
        IsActive = false;
    }

    /// <summary>
    /// OSパラメータ取得.
    /// </summary>
    private string getOsParam()
    {
        int os = 2;
        return "os=" + os.ToString();
    }

    /// <summary>
    /// WebView: 利用規約ボタン押下.
    /// </summary>
    public void OnClickBtnContent()
    {
        if (!IsBusy && !IsTermsNext)
        {
            AudioManager.Play(Ws.SoundManager.SE_OK, -1);
            WebViewManager.OpenWebViewWcSite(CONTENT_URL, false, new string[] { getOsParam() });
        }
    }

    /// <summary>
    /// WebView: 通貨規約ボタン押下.
    /// </summary>
    public void OnClickBtnCurrency()
    {
        if (!IsBusy && !IsTermsNext)
        {
            AudioManager.Play(Ws.SoundManager.SE_OK, -1);
            WebViewManager.OpenWebViewWcSite(CURRENCY_URL, false, new string[] { getOsParam() });
        }
    }

    /// <summary>
    /// ブラウザ: 個人情報ボタン押下.
    /// </summary>
    public void OnClickBtnPrivacy()
    {
        if (!IsBusy && !IsTermsNext)
        {
            AudioManager.Play(Ws.SoundManager.SE_OK, -1);
            string url = WebViewManager.CreateUrl(PRIVACY_URL, new string[] { getOsParam() });
            Application.OpenURL(url);
        }
    }

	/// <summary>
	/// ブラウザ: ADID注意事項ボタン押下.
	/// </summary>
	public void OnClickBtnAdId()
	{
		if(!IsBusy && !IsTermsNext)
		{
            AudioManager.Play(Ws.SoundManager.SE_OK, -1);
            string url = WebViewManager.CreateUrl(ADID_URL, new string[] { getOsParam() });
            Application.OpenURL(url);
		}
	}

    /// <summary>
    /// 次へボタン押下.
    /// </summary>
    public void OnClickBtnNext()
    {
        if (!IsBusy && !IsTermsNext)
        {
            AudioManager.Play(Ws.SoundManager.SE_OK, -1);
            IsTermsNext = true;
            close();
        }
    }

    /// <summary>
    /// 戻るボタン押下.
    /// </summary>
    public void OnClickBtnBack()
    {
        if (!IsBusy && !IsTermsNext)
        {
            AudioManager.Play(Ws.SoundManager.SE_CANCEL, -1);
            IsTermsNext = false;
            close();
        }
    }

    /// <summary>
    /// 同意チェック: OnValueChanged
    /// </summary>
    public void OnValueChangeTglAgree()
    {
        if (_agreeState != _tglAgree.isOn)
        {
            AudioManager.Play(Ws.SoundManager.SE_SWITCH, -1);
            _agreeState = _tglAgree.isOn;
        }
        _btnNext.interactable = _agreeState;
    }

    ////////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////

    public override void OnBackKeyRecieved()
    {
        if (!IsBusy && !IsTermsNext)
        {
            OnClickBtnBack();
        }
        else
        {
            AudioManager.Play(Ws.SoundManager.SE_NG, -1);
        }
    }
}
