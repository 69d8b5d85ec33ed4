/*
 * Adds press and disabled feedback to a Button, or failing that a Toggle, on the same GameObject.
 * Start picks the rect to animate, computes a normal and a shrunk pressed scale, makes Unity's own
 * tint invisible, moves the pivot to the centre, and can build a looping light sweep driven by
 * iTween under a mask. Each LateUpdate then polls two flags: interactable, and IsInteractable,
 * which also reflects parent CanvasGroups. When either flips, the Image and Text colours of the
 * whole hierarchy are halved or doubled. The pointer handlers and SetPushScale switch the rect
 * between normalScale and selectedScale, with pushState marking a press in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class ButtonAction : UIBehaviour,
                       IPointerDownHandler, IPointerUpHandler,
                       IDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Shared by all instances. A brightness of 0.5 means dimming multiplies colours by 0.5 and
    /// restoring multiplies them by 1/0.5 = 2.
    /// </summary>
    static Color normalColor = Color.white;
    static float brightness = 0.5f;

    /// <summary>
    /// enableFlag mirrors the last seen interactable value and oldCanvasFlag the last seen
    /// IsInteractable. Both start true, so a control that starts disabled is dimmed on its first
    /// LateUpdate.
    /// </summary>
    private bool enableFlag = true;
    private bool oldCanvasFlag = true;
    /// <summary>
    /// Ratio of pressed to normal size, recomputed from the width by calcButtonScale. It keeps its
    /// previous value (0.9 at first) when the width is not positive.
    /// </summary>
    private float newScale = 0.9f;
    private const int DEFALUT_MINUS_SIZE = 20;

    private RectTransform actionRect;
    private Button actionButton;
    private Toggle actionToggle;
    /// <summary>
    /// While true, LateUpdate reapplies selectedScale every frame, so the control looks held down.
    /// </summary>
    private bool alwaysPressFlg = false;

    //tween
    public bool ShowAnimation;
    private float playTime = 0.5f;
    public float Delay;
    /// <summary>
    /// Passed as the iTween delay and written back onto the iTween component whenever the control
    /// becomes usable again.
    /// </summary>
    private float delayTime = 1.5f;
    private GameObject tweenObject;

    private Vector3 normalScale;
    private Vector3 selectedScale;
    /// <summary>
    /// Cleared at the start of each LateUpdate. When both flags flip in the same frame, only the
    /// first brightness change is applied.
    /// </summary>
    private bool isColorChanged;
    private bool pushState = false;

    [SerializeField]
    private int MinusSize = DEFALUT_MINUS_SIZE;
    /// <summary>
    /// When set, the scales are recomputed whenever the rect's dimensions change.
    /// </summary>
    [SerializeField]
    private bool EnableRefleshScale;
    /// <summary>
    /// Defaults for any axis whose rect size is not positive.
    /// </summary>
    const float NORMAL_SIZE = 1.0f;
    const float LARGE_SIZE = 0.9f;
    [SerializeField]
    private RectTransform TargetRect;

    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();
        if (EnableRefleshScale)
        {
            calcButtonScale();
        }
    }

    /// <summary>
    /// Example: width 200, MinusSize 20 and localScale (1,1,1) give a ratio of (200-20)/200 = 0.9,
    /// normalScale (1,1,1) and selectedScale (0.9,0.9,0.9). normalScale is taken from the rect's
    /// current localScale, so the result depends on the scale at the time of the call.
    /// </summary>
    void calcButtonScale()
    {
        if (actionRect != null)
        {
            Vector3 scale = actionRect.localScale;
            Vector3 rectSize = actionRect.rect.size;
            Vector3 newScale = new Vector3(NORMAL_SIZE, NORMAL_SIZE, NORMAL_SIZE);
            Vector3 selectedScale = new Vector3(LARGE_SIZE, LARGE_SIZE, LARGE_SIZE);
            if (rectSize.x > 0)
            {
                this.newScale = (rectSize.x - MinusSize) / rectSize.x;
                newScale.x = scale.x;
                selectedScale.x = newScale.x * this.newScale;
            }
            if (rectSize.y > 0)
            {
                newScale.y = scale.y;
                selectedScale.y = newScale.y * this.newScale;
            }
            if (rectSize.z > 0)
            {
                newScale.z = scale.z;
                selectedScale.z = newScale.z * this.newScale;
            }
            normalScale = new Vector3(newScale.x, newScale.y, newScale.z);
            this.selectedScale = new Vector3(selectedScale.x, selectedScale.y, selectedScale.z);
        }
    }

    protected override void Start()
    {
        base.Start();

        // A Button takes precedence. With neither a Button nor a Toggle, actionRect stays null,
        // and LateUpdate and every scale change do nothing.
        actionButton = this.gameObject.GetComponent<Button>();
        if (actionButton == null)
        {
            actionToggle = this.gameObject.GetComponent<Toggle>();
        }
        if (actionButton == null && actionToggle == null)
        {
            return;
        }

        if (TargetRect != null)
        {
            actionRect = TargetRect;
        }
        else
        {
            if (actionButton != null)
            {
                actionRect = actionButton.transform as RectTransform;
            }
            else
            {
                actionRect = actionToggle.transform as RectTransform;
            }
        }

        calcButtonScale();

        pushState = false;

        // With every tint colour white, Unity's ColorTint transition produces no visible change.
        // Dimming is done only through setChildBrightness.
        setTransition(UnityEngine.UI.Selectable.Transition.ColorTint);
        ColorBlock block;
        block = new ColorBlock();
        block.normalColor = normalColor;
        block.highlightedColor = normalColor;
        block.pressedColor = normalColor;
        block.disabledColor = normalColor;
        block.colorMultiplier = 1;
        block.fadeDuration = 0.1f;
        setColorBlock(block);

        if (actionRect != null)
        {
            Vector2 pivot = actionRect.pivot;

            // The pivot is moved to the centre so the press scale shrinks around the middle, and
            // localPosition is shifted so the rect does not move. Example: pivot (0,0) and size
            // 200x80 add 0.5*200 = 100 to x and 0.5*80 = 40 to y.
            if (pivot != new Vector2(0.5f, 0.5f))
            {
                Vector3 anchor = actionRect.localPosition;
                Vector2 rectSize = actionRect.rect.size;
                actionRect.pivot = new Vector2(0.5f, 0.5f);
                if (pivot.x != 0.5f)
                {
                    float pivotX = 0.5f - pivot.x;
                    anchor.x += rectSize.x * pivotX;
                }
                if (pivot.y != 0.5f)
                {
                    float pivotY = 0.5f - pivot.y;
                    anchor.y += rectSize.y * pivotY;
                }
                actionRect.localPosition = anchor;
            }
        }

        setAnimation();
    }

    void LateUpdate()
    {
        if (actionRect != null)
        {
            isColorChanged = false;

            // IsInteractable is also false when a parent CanvasGroup blocks interaction, while
            // interactable reflects only the control's own setting.
            bool nowFlag = isGeneralInteractable();
            if (nowFlag != oldCanvasFlag)
            {
                SetEnableCanvasGroup(nowFlag);
                if (ShowAnimation && tweenObject != null)
                {
                    // While the control is unusable, the sweep is hidden and paused. On resume it
                    // waits delayTime again.
                    tweenObject.SetActive(nowFlag);
                    if (nowFlag == true)
                    {
                        if (tweenObject.GetComponent<iTween>()) tweenObject.GetComponent<iTween>().delay = delayTime;
                        iTween.Resume(tweenObject);
                    }
                    else
                    {
                        iTween.Pause(tweenObject);
                    }
                }
            }
            if (getInteractable() != enableFlag)
            {
                // Writing back the same value leaves interactable unchanged; the call updates
                // enableFlag and the brightness.
                SetEnable(getInteractable());
                if (ShowAnimation && tweenObject != null)
                {
                    tweenObject.SetActive(enableFlag);
                    if (enableFlag == true)
                    {
                        if (tweenObject.GetComponent<iTween>()) tweenObject.GetComponent<iTween>().delay = delayTime;
                        iTween.Resume(tweenObject);
                    }
                    else
                    {
                        iTween.Pause(tweenObject);
                    }
                }
            }
            if (alwaysPressFlg)
            {
                setRectScale(selectedScale);
            }
        }
    }

    /// <summary>
    /// Builds a child named ImageMask that fills the control and shares its sprite, so clipping
    /// follows the control's shape. It then builds a child named ImageLight, the size of the
    /// control, placed one height above it so the mask hides it until the tween moves it across.
    /// </summary>
    void setAnimation()
    {
        if (ShowAnimation == false)
        {
            return;
        }
        Vector2 size = this.gameObject.GetComponent<RectTransform>().sizeDelta;

        GameObject maskObject = new GameObject("ImageMask", typeof(Image));
        Image maskImage = (Image)maskObject.GetComponent<Image>();
        RectTransform maskRect = (RectTransform)maskImage.GetComponent<RectTransform>();
        maskRect.anchorMin = Vector2.zero;
        maskRect.anchorMax = Vector2.one;

        // With anchors at 0 and 1, a zero sizeDelta makes the mask exactly fill its parent.
        maskRect.sizeDelta = new Vector2(0, 0);

        Image buttonImage = this.gameObject.GetComponent<Image>();
        if (buttonImage != null)
        {
            maskImage.sprite = buttonImage.sprite;
            maskImage.type = buttonImage.type;
        }

        Mask mask = maskObject.AddComponent<Mask>();
        // The mask only clips; its own image is not drawn.
        mask.showMaskGraphic = false;

        maskObject.transform.SetParent(this.gameObject.transform, false);

        GameObject tipObject = new GameObject("ImageLight", typeof(Image));
        Image tipImage = (Image)tipObject.GetComponent<Image>();
        RectTransform tipRect = (RectTransform)tipImage.GetComponent<RectTransform>();
        tipRect.sizeDelta = size;

        // Loaded by name from a Resources folder.
        Sprite sp = Resources.Load("Obj_eff_btn01_03", typeof(Sprite)) as Sprite;
        tipImage.sprite = sp;
        tipObject.transform.SetParent(maskObject.transform, false);
        Vector3 buttonImageTransform = tipObject.transform.localPosition;
        buttonImageTransform.y = buttonImageTransform.y + size.y;
        tipObject.transform.localPosition = buttonImageTransform;

        tweenObject = tipObject;

        playTween();
    }

    void playTween()
    {
        StartCoroutine(playTweenBase());
    }

    IEnumerator playTweenBase()
    {
        // Waits 0.01 seconds plus the public Delay before the first sweep starts.
        yield return new WaitForSeconds(0.01f + Delay);

        Vector2 size = this.gameObject.GetComponent<RectTransform>().sizeDelta;
        // Moves the light locally from +height to -height over playTime, restarting from the top
        // on each loop.
        iTween.MoveTo(tweenObject, iTween.Hash(
            "y", -size.y,
            "islocal", true,
            "time", playTime,
            "delay", delayTime,
            "easeType", "easeOutQuart", "loopType", "loop"
        ));
    }

    public void SetEnable(bool state)
    {
        if (enableFlag == state)
        {
            return;
        }
        enableFlag = state;
        setInteractable(enableFlag);
        // Example with brightness 0.5: enabling gives 2, disabling gives 0.5.
        float value = state == true ? 1 / brightness : brightness;
        // When a CanvasGroup has already dimmed the control, colours are left alone, so the
        // hierarchy is dimmed at most once.
        if (!oldCanvasFlag)
        {
            return;
        }
        if (!isColorChanged)
        {
            setChildBrightness(this.gameObject, value);
            isColorChanged = true;
        }
    }

    public void SetEnableCanvasGroup(bool nowFlag)
    {
        if (oldCanvasFlag == nowFlag)
        {
            return;
        }
        oldCanvasFlag = nowFlag;
        // Applies brightness only while the control itself is enabled; otherwise SetEnable has
        // already dimmed it.
        if (enableFlag && !isColorChanged)
        {
            float value = oldCanvasFlag ? 1 / brightness : brightness;
            setChildBrightness(this.gameObject, value);
            isColorChanged = true;
        }
    }

    /// <summary>
    /// Recursively sets every Image and Text in the hierarchy to the given fixed colours.
    /// </summary>
    public void setChildColor(GameObject parent, Color imageColor, Color textColor)
    {
        if (parent == null)
        {
            return;
        }
        if (parent.gameObject.GetComponent<Image>() != null)
        {
            parent.gameObject.GetComponent<Image>().color = imageColor;
        }
        if (parent.gameObject.GetComponent<Text>() != null)
        {
            parent.gameObject.GetComponent<Text>().color = textColor;
        }
        foreach (Transform child in parent.transform)
        {
            setChildColor(child.gameObject, imageColor, textColor);
        }
    }

    /// <summary>
    /// Recursively scales the RGB of every Image and Text, clamping each channel at 1 and keeping
    /// alpha. Example: a channel at 0.7 becomes 0.35 when dimmed and 0.7 when restored, while 0.8
    /// doubled would clamp to 1.
    /// </summary>
    public void setChildBrightness(GameObject parent, float value)
    {
        if (parent == null)
        {
            return;
        }
        if (parent.gameObject.GetComponent<Image>() != null)
        {
            parent.gameObject.GetComponent<Image>().color = new Color(parent.gameObject.GetComponent<Image>().color.r * value > 1 ? 1 : parent.gameObject.GetComponent<Image>().color.r * value,
                                                                      parent.gameObject.GetComponent<Image>().color.g * value > 1 ? 1 : parent.gameObject.GetComponent<Image>().color.g * value,
                                                                      parent.gameObject.GetComponent<Image>().color.b * value > 1 ? 1 : parent.gameObject.GetComponent<Image>().color.b * value,
                                                                      parent.gameObject.GetComponent<Image>().color.a);
        }
        if (parent.gameObject.GetComponent<Text>() != null)
        {
            parent.gameObject.GetComponent<Text>().color = new Color(parent.gameObject.GetComponent<Text>().color.r * value > 1 ? 1 : parent.gameObject.GetComponent<Text>().color.r * value,
                                                                     parent.gameObject.GetComponent<Text>().color.g * value > 1 ? 1 : parent.gameObject.GetComponent<Text>().color.g * value,
                                                                     parent.gameObject.GetComponent<Text>().color.b * value > 1 ? 1 : parent.gameObject.GetComponent<Text>().color.b * value,
                                                                     parent.gameObject.GetComponent<Text>().color.a);
        }
        foreach (Transform child in parent.transform)
        {
            setChildBrightness(child.gameObject, value);
        }
    }

    void setRectScale(Vector3 scale)
    {
        if (actionRect != null)
        {
            actionRect.localScale = scale;
        }
    }

    #region IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    public void OnPointerDown(PointerEventData eventData)
    {
        if (isGeneralInteractable())
        {
            setRectScale(selectedScale);
            pushState = true;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Always restores the normal scale, even if the control became unusable while pressed.
        setRectScale(normalScale);
        pushState = false;
        OnClose();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isGeneralInteractable())
        {
            // Re-shrinks only if the pointer comes back while the press is still recorded.
            if (pushState)
            {
                setRectScale(selectedScale);
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (pushState)
        {
            // An exit with zero pointer movement is ignored, so the press stays recorded.
            if (eventData.delta.Equals(Vector2.zero))
            {
                return;
            }
            setRectScale(normalScale);
            pushState = false;
        }
    }
    #endregion

    public void OnDrag(PointerEventData eventData)
    {
        if (isGeneralInteractable())
        {
        }
    }

    public void SetAlwaysPressFlg(bool value)
    {
        alwaysPressFlg = value;
        if (!value)
        {
            setRectScale(normalScale);
        }
    }

    public void OnClose()
    {
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Prevents a control that is disabled while held from reappearing shrunk.
        setRectScale(normalScale);
    }

    void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            // On resume, any press interrupted by the pause is visually released.
            setRectScale(normalScale);
        }
    }

    private bool isGeneralInteractable()
    {
        bool result = false;
        if (actionButton != null)
        {
            result = actionButton.IsInteractable();
        }
        else if (actionToggle != null)
        {
            result = actionToggle.IsInteractable();
        }
        return result;
    }

    private bool getInteractable()
    {
        bool result = false;
        if (actionButton != null)
        {
            result = actionButton.interactable;
        }
        else if (actionToggle != null)
        {
            result = actionToggle.interactable;
        }
        return result;
    }

    void setInteractable(bool state)
    {
        if (actionButton != null)
        {
            actionButton.interactable = state;
        }
        else if (actionToggle != null)
        {
            actionToggle.interactable = state;
        }
    }

    void setColorBlock(ColorBlock block)
    {
        if (actionButton != null)
        {
            actionButton.colors = block;
        }
        else if (actionToggle != null)
        {
            actionToggle.colors = block;
        }
    }
    void setTransition(Selectable.Transition transition)
    {
        if (actionButton != null)
        {
            actionButton.transition = transition;
        }
        else if (actionToggle != null)
        {
            if (actionToggle.transition != Selectable.Transition.ColorTint)
            {
                Debug.LogError("ToggleのTransitionをColorTintに変更してください");
            }
            actionToggle.transition = transition;
        }
    }

    /// <summary>
    /// Sets the Button's interactable directly. The next LateUpdate detects the change and dims or
    /// restores the colours through SetEnable.
    /// </summary>
    public void SetEnableRepeat(bool state)
    {
        if (this.gameObject.GetComponent<Button>())
            this.gameObject.GetComponent<Button>().interactable = state;
    }

    /// <summary>
    /// Called by ButtonScroll to drop the pressed look once a touch turns into a drag. It changes
    /// the scale only when pushState actually changes.
    /// </summary>
    public void SetPushScale(bool isPush)
    {
        if (isPush == true)
        {
            if (pushState == false)
            {
                actionRect.gameObject.transform.localScale = selectedScale;
                pushState = true;
            }
        }
        else
        {
            if (pushState == true)
            {
                actionRect.gameObject.transform.localScale = normalScale;
                pushState = false;
            }
        }
    }
}
