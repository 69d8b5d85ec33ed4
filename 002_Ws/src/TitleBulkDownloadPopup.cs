/*
 * Two-choice popup whose answer is read from DownloadType after it closes. Setup resets the state
 * and hides the window. Open shows the window through the WindowAction. A button press or the back
 * key records NoLoad or LoadNow and starts the close. IsBusy stays true while the window animates,
 * so input is ignored during transitions. IsActive stays true from Open until closeProc finishes,
 * so a caller can poll it to learn when the popup has gone.
 */
using System.Collections;
using UnityEngine;
using USnd;

public class TitleBulkDownloadPopup : PopupBase
{
    [System.Serializable]
    public enum Type
    {
        None,
        NoLoad,
        LoadNow
    }

    [SerializeField]
    private WindowAction _window;

    /// <summary>ポップアップ表示フラグ.</summary>
    public bool IsBusy { get; private set; }

    /// <summary>non-active へ遷移開始フラグ.</summary>
    public bool IsActive { get; private set; }

    /// <summary>ダウンロードタイプ.</summary>
    public Type DownloadType { get; private set; }

    /// <summary>
    /// 初期設定.
    /// </summary>
    public void Setup()
    {
        DownloadType = Type.None;
        IsBusy = false;
        IsActive = false;
        _window.SetActive(false);
    }

    /// <summary>
    /// ポップアップを開く.
    /// </summary>
    public void Open()
    {
        // A second Open while opening or closing is ignored. DownloadType is reset so the previous
        // answer does not carry into this showing.
        if (IsBusy == false)
        {
            IsBusy = true;
            IsActive = true;
            DownloadType = Type.None;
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
        // IsBusy is cleared only after the window's own transition ends, which is what keeps the
        // buttons locked during it.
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
    /// 通知「ロードしない」ボタン押下.
    /// </summary>
    public void OnClickBtnNoLoad()
    {
        // Once a choice is set, further taps are refused until Open resets DownloadType to None.
        if (!IsBusy && DownloadType == Type.None)
        {
            AudioManager.Play(Ws.SoundManager.SE_OK, -1);
            DownloadType = Type.NoLoad;
            close();
        }
    }

    /// <summary>
    /// 通知「今すぐロード」ボタン押下.
    /// </summary>
    public void OnClickBtnLoadNow()
    {
        if (!IsBusy && DownloadType == Type.None)
        {
            AudioManager.Play(Ws.SoundManager.SE_OK, -1);
            DownloadType = Type.LoadNow;
            close();
        }
    }

    ////////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////

    public override void OnBackKeyRecieved()
    {
        // The back key acts as NoLoad whenever a choice is still possible; otherwise it only plays
        // the rejection sound.
        if (!IsBusy && DownloadType == Type.None)
        {
            OnClickBtnNoLoad();
        }
        else
        {
            AudioManager.Play(Ws.SoundManager.SE_NG, -1);            
        }
    }
}
