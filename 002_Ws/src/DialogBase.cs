/*
 * Base for modal dialogs on the Overlap canvas. Init prepares the CanvasGroup and parent, then
 * hides the object after one frame. Open and Close are coroutines that animate scale and alpha
 * with an iTween value tween. The flags isOpen, isOpenProcess and isCloseProcess let overlapping
 * calls wait for each other or be ignored. While a dialog is open, WSCCommon interaction is
 * switched off and a spinner runs during opening. Interaction is switched back on by Close,
 * CloseImmidiate, or OnDestroy as a last resort. Subclasses hook in through OpenPreProcess,
 * OpenPostProcess and OnBackKey.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using USnd;

public class DialogBase : PopupBase, IBackKeyMessage{

    //秒
    private const float ACTION_SEC = 0.25f;
    /// <summary>
    /// Scale rate below which the dialog stays fully transparent. OnUpdate maps rates from 0.6 to 1
    /// onto alpha 0 to 1.
    /// </summary>
    private const float ALPHA_LOW_RATE = 0.6f;
    /// <summary>
    /// easeOutBack overshoots past 1, so the dialog briefly scales above full size while alpha
    /// stays clamped at 1.
    /// </summary>
    private const iTween.EaseType ACTION_OPEN_EASE = iTween.EaseType.easeOutBack;
    private const iTween.EaseType ACTION_CLOSE_EASE = iTween.EaseType.easeInQuad;

    //ダイアログ側でセットしておいてください
    [SerializeField]
    private Text _titleText;
    [SerializeField]
    private Image _frameImage;
    [SerializeField]
    private List<Image> _buttonImages;
    [SerializeField]
    private Sprite _frameDefault;
    [SerializeField]
    private Sprite _frameTournament;
    [SerializeField]
    private Sprite _buttonDefault;
    [SerializeField]
    private Sprite _buttonTournament;

    //Mask処理等に使用
    public GameObject mask;
    //開放アニメーションに使用
    public GameObject dialog;
    //開放したかどうか
    public bool isOpen = false;
    //開放処理中かどうか
    public bool isOpenProcess = false;
    /// <summary>
    /// Set while Close runs, so a second Close call is ignored until the first one finishes.
    /// </summary>
    public bool isCloseProcess = false;
    private bool _isSetParent = false;
    /// <summary>
    /// True while an open or close tween runs. Open and Close poll it with WaitWhile, and
    /// OnComplete clears it.
    /// </summary>
    private bool _isAnim = false;
    private CanvasGroup _CanvasGroupDialog = null;
    private RectTransform _RectDialog = null;

    /// <summary>
    /// Must finish before Open is used, because SetRect and SetCanvasGroup fill the cached
    /// components that the tween callbacks use. The dialog is left inactive and fully transparent.
    /// </summary>
    public virtual IEnumerator Init() {
        if (mask != null) {
            mask.GetComponent<Image>().color = Constants.Menu.Common.DEFAULT_MASK_COLOR;
        }
        SetRect();
        SetCanvasGroup();
        SetParent();
        yield return null;
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Same as Init, except parenting is optional and happens before the rect and canvas group are
    /// cached.
    /// </summary>
    public virtual IEnumerator Init(bool isSetParent) {
        if (mask != null) {
            mask.GetComponent<Image>().color = Constants.Menu.Common.DEFAULT_MASK_COLOR;
        }
        if (isSetParent) {
            SetParent();
        }
        SetRect();
        SetCanvasGroup();
        yield return null;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the first call moves the dialog. It goes to the Overlap canvas at sibling index 0,
    /// behind its siblings, until CheckSibling raises it.
    /// </summary>
    public void SetParent() {
        if (!_isSetParent) {
			GameObject parent = SingletonMonoBehaviour<CanvasManager>.Instance.GetCanvas (CanvasManager.CANVAS_ID.Overlap);
			gameObject.transform.SetParent (parent.transform,false);
			gameObject.transform.SetSiblingIndex (0);
            _isSetParent = true;
        }
    }

    /// <summary>
    /// Reuses the dialog's CanvasGroup or adds one. Alpha starts at 0, so nothing shows before the
    /// open tween runs.
    /// </summary>
    private void SetCanvasGroup() {
        _CanvasGroupDialog = dialog.GetComponent<CanvasGroup>();
        if (_CanvasGroupDialog == null) {
            _CanvasGroupDialog = dialog.AddComponent<CanvasGroup>();
        }
        _CanvasGroupDialog.alpha = 0;
    }

    private void SetRect() {
        _RectDialog = dialog.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Switches between two sprite sets. Tournament uses a white title, the default uses a black
    /// title. Null references and an empty button list are skipped.
    /// </summary>
    private void ChangeDesign(bool isTournament) {
        if (isTournament) {
            //白
            if (_titleText != null) {
                _titleText.color = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);
            }
            if (_frameImage != null) {
                _frameImage.sprite = _frameTournament;
            }
            if (_buttonImages != null && _buttonImages.Count > 0) {
                foreach (Image image in _buttonImages) {
                    image.sprite = _buttonTournament;
                }
            }
        } else {
            //黒
            if (_titleText != null) {
                _titleText.color = new Color(0 / 255f, 0 / 255f, 0 / 255f, 255 / 255f);
            }
            if (_frameImage != null) {
                _frameImage.sprite = _frameDefault;
            }
            if (_buttonImages != null && _buttonImages.Count > 0) {
                foreach (Image image in _buttonImages) {
                    image.sprite = _buttonDefault;
                }
            }
        }
    }

    /// <summary>
    /// OnUpdate(0) collapses the dialog before the tween starts, so the first visible frame is not
    /// at full size. Input stays off until OnComplete.
    /// </summary>
    private void PlayOpenAnim() {
        _isAnim = true;
        OnUpdate(0);
        SetInteractable(false);
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "easeType", ACTION_OPEN_EASE, "time", ACTION_SEC, "onupdate", "OnUpdate", "oncomplete", "OnComplete"));
    }

    private void PlayCloseAnim() {
        _isAnim = true;
        SetInteractable(false);
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "easeType", ACTION_CLOSE_EASE, "time", ACTION_SEC, "onupdate", "OnUpdate", "oncomplete", "OnComplete"));
    }

    private void SetInteractable(bool isInteractable) {
        _CanvasGroupDialog.interactable = isInteractable;
    }

    /// <summary>
    /// rate drives both scale and alpha. For example, rate 0.8 gives scale 0.8 and alpha (0.8 -
    /// 0.6) / 0.4 = 0.5, and any rate at or below 0.6 gives alpha 0.
    /// </summary>
    private void OnUpdate(float rate) {
        _RectDialog.localScale = new Vector3(rate, rate, 1f);
        float alpha = Mathf.Clamp01((rate - ALPHA_LOW_RATE) / (1f - ALPHA_LOW_RATE));
        _CanvasGroupDialog.alpha = alpha;
    }

    /// <summary>
    /// Leaves the dialog interactable only if isOpen is set when the tween ends. Clearing _isAnim
    /// releases the WaitWhile in Open or Close.
    /// </summary>
    private void OnComplete() {
        if (isOpen) {
            SetInteractable(true);
        } else {
            SetInteractable(false);
        }
        _isAnim = false;
    }

    //継承先専用
    public virtual void OpenPreProcess(){ 
    
    }

    //継承先専用
    public virtual IEnumerator OpenPostProcess(){
        yield return 0;
    }

    /// <summary>
    /// Ignored while the dialog is already open or opening. isOpen is set at the start, before the
    /// animation, so a Close issued meanwhile waits on isOpenProcess instead of being skipped.
    /// OpenPreProcess runs before activation and OpenPostProcess after the tween. The spinner
    /// started here is stopped only after OpenPostProcess completes.
    /// </summary>
    public IEnumerator Open(bool isSE = true, bool isTournament = false) {
        if (!isOpenProcess && !isOpen) {
            SingletonMonoBehaviour<SpinnerManager>.Instance.StartSpinner(SpinnerManager.CanvasID.Overlap, 0);
            isOpenProcess = true;
            isOpen = true;
            WSCCommon.SetInteractable(false);
            ChangeDesign(isTournament);
            CheckSibling();
            if (isSE) {
                // The 0.2 s wait before the open sound also delays activation and the tween.
                yield return new WaitForSeconds(0.2f);
                AudioManager.Play(SoundManager.SE_WINDOW_OPEN);
            }
            OpenPreProcess();
            this.gameObject.SetActive(true);
            PlayOpenAnim();
            yield return new WaitWhile(() => { return _isAnim == true; });
            yield return OpenPostProcess();
            SingletonMonoBehaviour<SpinnerManager>.Instance.StopSpinner();
            isOpenProcess = false;
        } else {
            yield break;
        }
    }

    /// <summary>
    /// Nothing happens if the dialog is neither open nor opening. When an Open is in progress, the
    /// first wait lets it finish before the close tween starts. The flags are reset only after the
    /// object is deactivated, so a new Open cannot start in the middle of closing.
    /// </summary>
    public IEnumerator Close(bool isSE = true) {
        if (!isCloseProcess) { //処理中は処理しない
            if (isOpen || isOpenProcess) { //開いていれば
                isCloseProcess = true;
                yield return new WaitUntil(() => { return !isOpenProcess; });
                yield return new WaitUntil(() => { return isOpen == true; });
                if (isSE) {
                    yield return new WaitForSeconds(0.2f);
                    AudioManager.Play(SoundManager.SE_WINDOW_CLOSE);
                }
                PlayCloseAnim();
                yield return new WaitWhile(() => { return _isAnim == true; });
                // Restores the interaction that Open switched off. The spinner is stopped only if
                // one is still running.
                WSCCommon.SetInteractable(true);
                if (SingletonMonoBehaviour<SpinnerManager>.Instance.IsBusy) {
                    SingletonMonoBehaviour<SpinnerManager>.Instance.StopSpinner();
                }
                gameObject.SetActive(false);
                isOpen = false;
                isOpenProcess = false;
                isCloseProcess = false;
            }
        } else {
            yield break;
        }
    }

    //アニメーションなしで明示的にダイアログを閉じたい場合に呼んでください
    public void CloseImmidiate() {
        // Skips the tween and wait steps, but only when isOpen is set. It resets every flag at
        // once, so a dialog that is open but not animating can be reopened straight away.
        if (isOpen) {
            isOpen = false;
            isOpenProcess = false;
            isCloseProcess = false;
            gameObject.SetActive(false);
            WSCCommon.SetInteractable(true);
            if (SingletonMonoBehaviour<SpinnerManager>.Instance.IsBusy) {
                SingletonMonoBehaviour<SpinnerManager>.Instance.StopSpinner();
            }
        }
    }

    //破棄したいときに呼んでください
    public void Delete() {
        // Re-enables the menu through MenuManager before destruction. OnDestroy then runs its own
        // spinner and interaction cleanup.
        SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(true);
        Destroy(this.gameObject);
    }

	public override void OnBackKeyRecieved() {
		// While a spinner is busy, the back key only plays the NG sound and the dialog is left
		// alone.
		if (SingletonMonoBehaviour<SpinnerManager>.Instance.IsBusy) {
			AudioManager.Play (SoundManager.SE_NG);
		} else {
			base.OnBackKeyRecieved ();
			OnBackKey ();
		}
	}

	//継承先
	protected virtual void OnBackKey() {
		// Acts only on an active, open dialog. Close is also called with its default isSE, so it
		// plays its own close sound after 0.2 s.
		if (this.gameObject.activeInHierarchy) {
			if (isOpen) {
				AudioManager.Play (SoundManager.SE_WINDOW_CLOSE);
				StartCoroutine (this.Close ());
			}
		}
	}

    //ヒエラルキー上で最前面に出ているときに操作できるようにする
    public void CheckSibling()
    {
        // Searches the dialogs under the same parent, which includes this one. With the default
        // GetComponentsInChildren call, dialogs on inactive objects are not returned.
        DialogBase[] dialogs = this.gameObject.transform.parent.GetComponentsInChildren<DialogBase>();
        int siblingIndex = 0;
        //現在開いているダイアログのSiblingIndexを取得
        if (dialogs.Length > 0)
        {
            for (int i = 0; i < dialogs.Length; i++)
            {
                if (dialogs[i].isOpen)
                {
                    // If several are open, the last one in the returned order wins.
                    siblingIndex = dialogs[i].transform.gameObject.transform.GetSiblingIndex();
                }
            }
        }
        //SiblingIndexが0でない＝開いているダイアログがあるということ
        if(siblingIndex > 0)
        {
            // Places this dialog just after the open one. For example, an open dialog at index 2
            // moves this one to index 3. An open dialog at index 0 is indistinguishable from none,
            // and no move happens.
            this.gameObject.transform.SetSiblingIndex(siblingIndex + 1);
        }
    }


    //間違って消えてしまった時のラスト回避
    void OnDestroy() {
        // Stops a running spinner and restores WSCCommon interaction if the dialog was open or
        // opening when destroyed, so input is not left blocked.
        if (SingletonMonoBehaviour<SpinnerManager>.Instance.IsBusy) {
            SingletonMonoBehaviour<SpinnerManager>.Instance.StopSpinner();
        }
        if (isOpenProcess || isOpen) {
            WSCCommon.SetInteractable(true);
        }
    }
}
