/*
 * Start-type popup that records NewData, InheritData or RecoverData in GameStartType. The recover
 * option is offered only when backup credentials exist. Setup checks the backup store, shows or
 * hides the recover button and sets the window height to match. Opening, choosing and closing
 * follow a busy-flag protocol: IsBusy blocks input while the WindowAction animates, and IsActive
 * stays true until closing completes. A Back press closes with GameStartType still None, which is
 * how a caller tells a cancel from a choice.
 */
using System.Collections;
using UnityEngine;
using USnd;

public class TitleGameStartPopup : PopupBase
{
    [System.Serializable]
    public enum Type
    {
        None,
        NewData,
        InheritData,
        RecoverData,
    }

    [SerializeField]
    private WindowAction _window;
    [SerializeField]
    private GameObject _btnRecoverObj;

    /// <summary>ポップアップ表示フラグ.</summary>
    public bool IsBusy { get; private set; }

    /// <summary>non-active へ遷移開始フラグ.</summary>
    public bool IsActive { get; private set; }

    /// <summary>ゲーム開始タイプ.</summary>
    public Type GameStartType { get; private set; }

    /// <summary>
    /// Setup picks 660 when recovery is possible and 540 otherwise.
    /// </summary>
    private const int WINDOW_HEIGHT_FULL = 660;
    private const int WINDOW_HEIGHT_NO_RECOVER = 540;

    /// <summary>
    /// 初期設定.
    /// </summary>
    public void Setup()
    {
        GameStartType = Type.None;
        IsBusy = false;
        IsActive = false;
        _window.SetActive(false);

        // バックアップ時に「プレイヤーID」と「認証トークン」が保存されていればデータ復旧が可能
        string playerId, authToken;
        // The returned ID and token are discarded; only whether the load succeeded matters here.
        bool can_recover = Ws.UserSaveData.LoadBackupPlayerIdAndAuthToken(out playerId, out authToken);
        //高さ調節
        RectTransform t = (RectTransform)_window.transform;
        // For example, with a backup saved the window keeps its width, gets height 660 and shows
        // the recover button; without one it gets 540 and the button is hidden.
        t.sizeDelta = new Vector2(t.sizeDelta.x, can_recover ? WINDOW_HEIGHT_FULL : WINDOW_HEIGHT_NO_RECOVER);
        _btnRecoverObj.SetActive(can_recover);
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
            // Resetting to None makes the popup reusable after a previous choice.
            GameStartType = Type.None;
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
    /// ゲーム開始「はじめから」ボタン押下.
    /// </summary>
    public void OnClickBtnNewData()
    {
        if (!IsBusy && GameStartType == Type.None)
        {
            AudioManager.Play(Ws.SoundManager.SE_OK, -1);
            GameStartType = Type.NewData;
            close();
        }
    }

    /// <summary>
    /// ゲーム開始「引継ぎ」ボタン押下.
    /// </summary>
    public void OnClickBtnInheritData()
    {
        if (!IsBusy && GameStartType == Type.None)
        {
            AudioManager.Play(Ws.SoundManager.SE_OK, -1);
            GameStartType = Type.InheritData;
            close();
        }
    }

    /// <summary>
    /// ゲーム開始「もとに戻す」ボタン押下.
    /// </summary>
    public void OnClickBtnRecoverData()
    {
        if (!IsBusy && GameStartType == Type.None)
        {
            AudioManager.Play(Ws.SoundManager.SE_OK, -1);
            GameStartType = Type.RecoverData;
            close();
        }
    }

    /// <summary>
    /// 戻るボタン押下.
    /// </summary>
    public void OnClickBtnBack()
    {
        if (!IsBusy && GameStartType == Type.None)
        {
            AudioManager.Play(Ws.SoundManager.SE_CANCEL, -1);
            // Left at None so that a caller reading GameStartType after close sees a cancel rather
            // than a choice.
            GameStartType = Type.None;
            close();
        }
    }

    ////////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////

    public override void OnBackKeyRecieved()
    {
        // Whenever input is accepted, the back key does the same as the Back button.
        if (!IsBusy && GameStartType == Type.None)
        {
            OnClickBtnBack();
        }
        else
        {
            AudioManager.Play(Ws.SoundManager.SE_NG, -1);
        }
    }
}
