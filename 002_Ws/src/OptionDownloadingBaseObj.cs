/*
 * Drives an asset-bundle download screen with two pages: a confirmation page and a download page.
 * Setup opens the confirmation page. OK switches to the download page, and setPage then starts the
 * downloadProc coroutine, which creates the task, runs it and polls it every frame. While it
 * polls, a pending cancel request pauses the task behind a confirmation dialog. The task's
 * callbacks drive the gauge and the status text. A single shared button has its role held in
 * _buttonType: it cancels while the download runs and leaves the scene once it has finished. The
 * back key is routed to the same handlers according to the current page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OptionDownloadingBaseObj : MonoBehaviour, Ws.IBackKeyMessage
{
	//=========================================================================
	// Type
	//=========================================================================

	private enum Page
    {
        None,
        Confirm,
        Download,
    }

    /// <summary>
    /// Selects both the label of the shared download-page button and what
    /// OnDownloadingButtonClicked does when it is pressed.
    /// </summary>
    private enum ButtonType
    {
        None,
        Ok,
        Cancel,
    }

	//=========================================================================
	// UI Fields
	//=========================================================================

	//------------------------------------
	// Page
	//------------------------------------
	[SerializeField] private GameObject _pageConfirm = null;
	[SerializeField] private GameObject _pageDownload = null;

	//------------------------------------
	// Gauge
	//------------------------------------
	[SerializeField] private Slider _gaugeBar = null;
	[SerializeField] private Text _perText = null;

	//------------------------------------
	// Download
	//------------------------------------
	[SerializeField] private GameObject _downloadingRoot = null;
	[SerializeField] private GameObject _completeRoot = null;
	[SerializeField] private Button _btnDownloading = null;
	[SerializeField] private Text _btnText = null;
	[SerializeField] private Text _statusText = null;

	//=========================================================================
	// 内部変数
	//=========================================================================
	private Page _page = Page.None;
    /// <summary>
    /// At most one task exists at a time. downloadProc refuses to start while this is non-null, and
    /// the field is cleared again by disposeDownloadTask.
    /// </summary>
    private Ws.AsBundleManager.DownloadTask _task = null;
    /// <summary>
    /// Set by a button press and consumed by the polling loop in downloadProc, which then asks the
    /// user to confirm.
    /// </summary>
    private bool _cancelRequest = false;
    private ButtonType _buttonType = ButtonType.None;

	/// <summary>
	/// The null check makes repeated calls harmless. It is called from createDownloadTask,
	/// OnDestroy and the end of downloadProc.
	/// </summary>
	void disposeDownloadTask()
    {
        if (_task != null)
        {
            _task.Dispose();
            _task = null;
        }
    }

    void createDownloadTask()
    {
        // Any earlier task is released first, so its callbacks and resources are not left alive
        // next to the new one.
        disposeDownloadTask();

        //-------------------------------------------------
        // ダウンロードリストを生成
        //-------------------------------------------------

        List<Ws.AsBundleManager.DownloadBundleElm> list = Ws.AsBundleManager.DownloadTask.GetMasterBundleList();

        //-------------------------------------------------
        // タスク生成
        //-------------------------------------------------

        _task = Ws.AsBundleManager.DownloadTask.Create(
            list,
            t =>
            {
                // The progress callback forwards the task's LoadedRate, and the completion
                // callback forwards whether the task ended by cancellation.
                onUpdateGauge(t.LoadedRate);
            },
            t =>
            {
                onCompleteDownload(t.IsCanceled);
            }
            );
    }


    void onUpdateGauge(float rate)
    {
        // ゲージ
        rate = Mathf.Clamp01(rate);
        _gaugeBar.value = rate;

        // テキスト
        int v = (rate >= 1.0f) ? 100 : Mathf.RoundToInt(rate * 100.0f);
        // The format d prints the integer in plain decimal, so 37 becomes "37%".
        _perText.text = string.Format("{0:d}%", v);
    }

    void onCompleteDownload(bool isCanceled)
    {
        // On success the gauge is forced to full regardless of the last reported rate, and the
        // completion view is shown.
        if (!isCanceled)
        {
            onUpdateGauge(1.0f);

            _completeRoot.SetActive(true);
            _statusText.text = Ws.TextResources.GetText("TXT_OP__00048");
        }
        else
        {
            // キャンセル
            _statusText.text = Ws.TextResources.GetText("TXT_OP__00049");
        }

        _downloadingRoot.SetActive(false);

        // The button stays disabled here. Once the task stops being busy, downloadProc re-enables
        // it as the Ok button.
        setDownloadingButton(ButtonType.Cancel, false);
    }

    /// <summary>
    /// Interactability is applied on every call, but the label is fetched only when the type
    /// changes. Any type other than Cancel gets the second text.
    /// </summary>
    void setDownloadingButton(ButtonType type, bool isInteractable)
    {
        _btnDownloading.interactable = isInteractable;

        if (_buttonType != type)
        {
            _buttonType = type;
            _btnText.text = Ws.TextResources.GetText((type == ButtonType.Cancel) ? "TXT_OP__00027" : "TXT_OP__00028");
        }
    }

    //=========================================================================
    // Unity イベント関数
    //=========================================================================

    // Use this for initialization
    void Awake()
    {
        // Both pages stay hidden until Setup selects one.
        _pageConfirm.SetActive(false);
        _pageDownload.SetActive(false);

        ((PopupBase)_pageConfirm.GetComponent(typeof(PopupBase))).SetBackKeyMessageTransferObject(this.gameObject);
        ((PopupBase)_pageDownload.GetComponent(typeof(PopupBase))).SetBackKeyMessageTransferObject(this.gameObject);
    }

    // Use this for destroying
    void OnDestroy()
    {
        // Releases a task that is still alive if the object is destroyed in the middle of a
        // download.
        disposeDownloadTask();
    }

    public void Setup()
    {
        // setPage ignores a request for the page that is already current. Resetting to None here
        // makes the Confirm page always apply, even on a repeated Setup.
        _page = Page.None;
        _buttonType = ButtonType.None;

        setPage(Page.Confirm);
    }

    //=========================================================================
    // ページ変更
    //=========================================================================
    void setPage(Page page)
    {
        if (_page != page)
        {
            _page = page;

            // Only the page that matches _page stays active.
            _pageConfirm.SetActive(_page == Page.Confirm);
            _pageDownload.SetActive(_page == Page.Download);

            if (_page == Page.Download)
            {
                _downloadingRoot.SetActive(true);
                _completeRoot.SetActive(false);

                // Clears a cancel request left over from an earlier attempt, before the new
                // download starts.
                _cancelRequest = false;

                // The button stays disabled until the task actually runs, so no cancel can be
                // requested before then.
                setDownloadingButton(ButtonType.Cancel, false);

                // ダウンロードを行う
                StartCoroutine(downloadProc());
            }
        }
    }

    IEnumerator downloadProc()
    {
        // Guards against a second coroutine starting while a task still exists.
        if (_task != null)
        {
            Debug.LogError("ダウンロードタスクを多重に生成しようとしている");
            yield break;
        }

        createDownloadTask();

        // The button stays disabled during this 1.5-second delay before Run.
        yield return new WaitForSeconds(1.5f);

        _task.Run();
        _statusText.text = Ws.TextResources.GetText("TXT_OP__00047");

        setDownloadingButton(ButtonType.Cancel, true);

        // Checks once per frame until the task is no longer busy.
        while (_task.IsBusy)
        {
            if (_cancelRequest)
            {
                // The task is paused while the user decides whether to cancel.
                _task.Pause = true;
                //----------------------------------
                // キャンセル確認
                //----------------------------------
                string title = Ws.TextResources.GetText("TXT_OP__00050");
                string msg = Ws.TextResources.GetText("TXT_OP__00051");

                // -1 means that no dialog button has reported back yet. The dialog callback
                // overwrites it.
                int btnId = -1;

                Ws.DialogManager.Instance.ShowDialog(
                    msg,
                    Ws.DialogManager.TemplateType.CancelOk,
                    title,
                    (int id) =>
                    {
                        btnId = id;
                    },
                    999
                );

                // Resumes only after the dialog has closed, so btnId holds the button that was
                // chosen.
                yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());

                // Only id 1 cancels the task. Any other id, including -1 when the callback never
                // ran, resumes the download.
                if (btnId == 1)
                {
                    // キャンセルする
                    _task.Cancel();
                }
                else
                {
                    // Clears the request and re-enables the button, so the user can ask to cancel
                    // again later.
                    _cancelRequest = false;
                    setDownloadingButton(ButtonType.Cancel, true);
                    _task.Pause = false;
                }
            }

            yield return null;
        }

        // The task is released as soon as it stops being busy. The button becomes Ok, so the next
        // press leaves the scene.
        disposeDownloadTask();
        setDownloadingButton(ButtonType.Ok, true);
        yield break;
    }

    public void OnOkButtonClicked()
    {
        setPage(Page.Download);
    }

    //=========================================================================
    // キャンセルボタン押下
    //=========================================================================
    public void OnCancelButtonClicked()
    {
        endNextScene();
    }

    //=========================================================================
    // ダウンロード画面のボタン
    //=========================================================================
    public void OnDownloadingButtonClicked()
    {
        switch (_buttonType)
        {
            case ButtonType.Ok:
                endNextScene();
                break;
            case ButtonType.Cancel:
                // Repeated presses are ignored while a request is pending, and the button is
                // disabled until the dialog is answered.
                if (!_cancelRequest)
                {
                    _cancelRequest = true;
                    setDownloadingButton(ButtonType.Cancel, false);
                }
                break;
        }
    }
    //=========================================================================
    // シーンを終了する
    //=========================================================================
    void endNextScene()
    {
        // Leaving always requests a Back scene transition.
        Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Back);
    }
		
	//=========================================================================
	// バックキー押下通知
	//=========================================================================
	void Ws.IBackKeyMessage.OnBackKeyRecieved()
	{
		// On the confirmation page the back key acts like Cancel. On the download page it acts
		// like the shared button. With no page set it does nothing.
		switch (_page)
		{
		    case Page.Confirm:
		        OnCancelButtonClicked();
		        break;
		    case Page.Download:
		        OnDownloadingButtonClicked();
		        break;
		}
	}
}
