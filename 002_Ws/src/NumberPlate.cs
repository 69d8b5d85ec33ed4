/*
 * Shows a non-negative integer in the sibling Text and can count up or down toward a goal.
 * SetGoalNum records the start and the goal, and each Update interpolates between them over the
 * given duration. SetDispNum jumps at once. Values are clamped to 0..10^maxDigit−1. A separate
 * expand animation pulses the scale up and back. SetDispText disables the component and writes
 * fixed text, and setting a number re-enables it. OnEnable and OnValidate jump straight to the
 * current goal.
 */
using System;
using System.Text;
using Ws;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 数値を表示する
/// </summary>
[RequireComponent(typeof(Text))]
public class NumberPlate : MonoBehaviour {
    #region Constant
    const uint DEFAULT_MAX_DIGIT = 9u;
    const uint LIMIT_MAX_DIGIT = 10u;

    const float DEFAULT_ANIME_TIMER_SEC = 1f;
    const float LIMIT_NO_CHANGE_SEC = 0.05f;

    /// <summary>
    /// 拡大アニメの時間
    /// </summary>
    const float EXPAND_MAX_ANIME_SEC = 0.4f;
    #endregion Constant

    #region Field
    /// <summary>
    /// The default of 9 digits allows values up to 999,999,999.
    /// </summary>
    [SerializeField]
    uint maxDigit = DEFAULT_MAX_DIGIT;
    #endregion Field

    #region Property
    public uint MaxDigit { get { return this.maxDigit; } }

    public int GoalNum { get; private set; }

    public int DispNum { get; private set; }

    public bool IsBusy { get; private set; }

    /// <summary>
    /// When set, the number is padded with leading zeros to MaxDigit digits.
    /// </summary>
    public bool IsAllDisp = false;

    public bool IsCommaDisp = false;

    /// <summary>
    /// When set, text and colour writes are skipped, but the number state keeps updating.
    /// </summary>
    public bool DisableDraw = false;
    #endregion Property

    #region Method

    #region Unity lifecycle
    void OnEnable()
    {
        this.Reflesh();
    }

    void Update()
    {
        this.UpdateNum();
        this.UpdateExpandAnime();
    }

    void OnValidate()
    {
        this.Reflesh();
    }
    #endregion Unity lifecycle

    void Reflesh()
    {
        // Finishes any count by showing the goal, and stops the expand animation at normal scale.
        this.Skip();
    }

    /// <summary>
    /// 表示をジャンプさせます
    /// </summary>
    public void Skip()
    {
        this.SetDispNum(this.GoalNum);
        this.EndExpandAnime();
    }

    public void SetGoalNum(int value, float changeTimeSec = DEFAULT_ANIME_TIMER_SEC)
    {
        // A duration of zero or less jumps straight to the value through SetDispNum.
        if (changeTimeSec <= 0f)
        {
            this.SetDispNum(value);
            return;
        }

        // Re-enabling the component lets Update run again, which undoes an earlier SetDispText.
        this.setEnable(true);
        value = Mathf.Clamp(
            value,
            0,
            this.maxValue);

        // Counting starts from the value currently shown. Changing the goal during a count
        // therefore continues from where it is rather than jumping.
        this.startNum = this.DispNum;
        this.GoalNum = value;
        this.animeTimer = 0f;
        this.maxAnimeTimer = changeTimeSec;
        this.noChangeSec = 0f;

        // If the goal equals the current value, nothing animates, but the text is still refreshed.
        this.IsBusy = (this.GoalNum != this.DispNum);
        this.UpdateValueText(this.DispNum);
    }

    /// <summary>
    /// 目標値を設定します
    /// </summary>
    /// <param name="value"></param>
    /// <param name="changeTimeSec"></param>
    public void SetGoalNum(uint value, float changeTimeSec = DEFAULT_ANIME_TIMER_SEC)
    {
        this.SetGoalNum((int)value, changeTimeSec);
    }

    /// <summary>
    /// 表示数値を設定します
    /// </summary>
    /// <param name="value"></param>
    public void SetDispNum(int value)
    {
        this.setEnable(true);
        value = Mathf.Clamp(
            value,
            0,
            this.maxValue);

        // Setting start, goal and displayed value to the same number cancels any running count.
        this.startNum = value;
        this.GoalNum = value;
        this.DispNum = value;
        this.animeTimer = 0f;
        this.maxAnimeTimer = 0f;
        this.noChangeSec = 0f;

        this.IsBusy = false;
        this.UpdateValueText(this.DispNum);
    }

    public void SetDispNum(uint value)
    {
        this.SetDispNum((int)value);
    }

    /// <summary>
    /// 表示テキストを固定します
    /// </summary>
    /// <param name="text"></param>
    public void SetDispText(string text)
    {
        // Disabling the component stops Update, so a running count stops overwriting the fixed
        // text.
        this.setEnable(false, text);
    }

    /// <summary>
    /// 表示色を設定します
    /// </summary>
    /// <param name="col"></param>
    public void SetTextColor(Color col)
    {
        if (!DisableDraw)
        {
            var text = this.GetComponent<Text>();
            text.color = col;
        }
    }

    #region Expand anime
    /// <summary>
    /// 拡大アニメを開始します
    /// </summary>
    /// <param name="isLoop"></param>
    public void StartExpandAnime(bool isLoop = false)
    {
        // The scale returns to 1 at once and the pulse restarts from the beginning.
        this.IsExpandAnime = true;
        this.isExpandAnimeLoop = isLoop;
        this.expandAnimeTimer = 0f;
        this.UpdateScale(EXPAND_SCALE_MIN);
    }

    /// <summary>
    /// 拡大アニメを終了します
    /// </summary>
    public void EndExpandAnime()
    {
        this.IsExpandAnime = false;
        this.expandAnimeTimer = 0f;
        this.UpdateScale(EXPAND_SCALE_MIN);
    }

    /// <summary>
    /// 表示スケールを更新する
    /// </summary>
    /// <param name="scale"></param>
    private void UpdateScale(float scale)
    {
        RectTransform tf = this.GetComponent<RectTransform>();
        tf.localScale = new Vector3(scale, scale, 1f);
    }
    #endregion Expand anime

    /// <summary>
    /// 数字更新
    /// </summary>
    private void UpdateNum()
    {
        if (this.IsBusy)
        {
            this.animeTimer += Time.deltaTime;

            // アニメ用の時間
            float time01 = this.maxAnimeTimer > 0f
                ? Mathf.Clamp01(this.animeTimer / this.maxAnimeTimer)
                : 1f;

            // 今のアニメ状態の数値を取得
            int num = Util.Lerp(
                time01,
                this.startNum,
                this.GoalNum);

            // 前回と同じ値かチェック
            bool isNoChanged = (num == this.DispNum);
            if (isNoChanged)
            {
                // 前回と変わらない時間を積算
                this.noChangeSec += Time.deltaTime;
                // The stall time builds up over consecutive frames with no change in the
                // interpolated value. After 0.05 s the display jumps to GoalNum, so slow counts
                // across small ranges end early.
                if (this.noChangeSec >= LIMIT_NO_CHANGE_SEC)
                {
                    // 変わらない時間が規定値を
                    // 越えたときに急カットさせる
                    num = this.GoalNum;
                }
            }
            else
            {
                this.noChangeSec = 0f;
            }

            this.DispNum = num;
            this.UpdateValueText(this.DispNum);
            if (this.DispNum == this.GoalNum)
            {
                // The count is over only when the displayed value equals the goal.
                this.IsBusy = false;
            }
        }
    }

    /// <summary>
    /// アニメ数値更新
    /// </summary>
    private void UpdateExpandAnime()
    {
        if (this.IsExpandAnime)
        {
            this.expandAnimeTimer += Time.deltaTime;
            if (this.expandAnimeTimer >= EXPAND_MAX_ANIME_SEC)
            {
                // アニメ終了
                if (this.isExpandAnimeLoop)
                {
                    // When looping, the overshoot is kept so each pulse still lasts exactly 0.4 s.
                    this.expandAnimeTimer -= EXPAND_MAX_ANIME_SEC;
                }
                else
                {
                    this.expandAnimeTimer = EXPAND_MAX_ANIME_SEC;
                    this.IsExpandAnime = false;
                }
            }

            var time01 = Mathf.Clamp01(this.expandAnimeTimer / EXPAND_MAX_ANIME_SEC);

            // 0.0->1.0->0.0 の値になる
            var cos01 = Mathf.Clamp01((1f - Mathf.Cos(Mathf.PI * 2f * time01)) * 0.5f);
            var scale = Util.Lerp(cos01, EXPAND_SCALE_MIN, EXPAND_SCALE_MAX);
            this.UpdateScale(scale);
        }
    }

    /// <summary>
    /// 数字Text更新
    /// </summary>
    /// <param name="value"></param>
    private void UpdateValueText(int value)
    {
        // "D" prints the plain number. IsAllDisp without commas gives "D9", so 42 becomes
        // "000000042". IsAllDisp with commas and 9 digits gives "00000000,0", so 42 becomes
        // "000,000,042" with the culture's group separator. Commas alone give "#,0", so 1234
        // becomes "1,234".
        var formatStr = "D";
        if (this.IsAllDisp && this.MaxDigit != 0)
        {
            if (IsCommaDisp)
            {
                if (this.MaxDigit > 1)
                {
                    StringBuilder mBuild = new StringBuilder();
                    mBuild.Append('0', (int)this.MaxDigit - 1);
                    formatStr = mBuild.ToString() + ",0";
                }
                else
                    formatStr = "#,0";
            }
            else
            {
                formatStr += this.MaxDigit.ToString();
            }
        }
        else 
        {
            if(IsCommaDisp)
                formatStr = "#,0";
        }

        this.setText(value.ToString(formatStr));
    }
    #endregion Method

    #region Tool method
    /// <summary>
    /// 有効化切り替え
    /// </summary>
    /// <param name="enable"></param>
    /// <param name="disableText"></param>
    void setEnable(bool enable, string disableText = null)
    {
        this.enabled = enable;
        // The fixed text is written only when disabling with non-null text. Enabling leaves the
        // text for the caller to update.
        if (!enable && disableText != null)
        {
            this.setText(disableText);
        }
    }

    /// <summary>
    /// TextにSetText
    /// </summary>
    /// <param name="text"></param>
    void setText(string text)
    {
        if (!DisableDraw)
        {
            var t = this.GetComponent<Text>();
            t.text = text;
        }
    }
    #endregion Tool method

    #region プロパティ
    int maxValue
    {
        get
        {
            // 10 raised to maxDigit, minus 1: 9 digits give 999,999,999, and 0 digits give 0.
            var ret = (int)System.Math.Pow(
                10,
                this.maxDigit) - 1;
            return ret;
        }
    }

    /// <summary>
    /// 拡大用の値
    /// </summary>
    const float EXPAND_SCALE_MIN = 1f;
    const float EXPAND_SCALE_MAX = 2f;

    /// <summary>
    /// The value counting started from. UpdateNum interpolates from this toward GoalNum.
    /// </summary>
    int startNum;
    float animeTimer;
    float maxAnimeTimer;
    /// <summary>
    /// Time accumulated with no change in the interpolated value, compared against
    /// LIMIT_NO_CHANGE_SEC.
    /// </summary>
    float noChangeSec;

    float expandAnimeTimer;
    bool isExpandAnimeLoop;

    public bool IsExpandAnime { get; private set; }
    #endregion プロパティ
}
