/*
 * Renders the EP reward screen: earned and maximum EP, box markers placed along a bar at their EP
 * ratio, and a reward list. StartLiquidation animates the gauge for a time proportional to earned
 * over maximum EP. As the gauge passes each box, it plays that box's effect and adds the reward
 * with the same index to the top of the list. The controller calls Setup, then StartLiquidation,
 * then polls IsBusy. A long press on a card reward opens its detail dialog, and the OK button
 * forwards an OK action to the root object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ws.SceneControllerMessage;

public class EPRewardLotteryBaseObj : MonoBehaviour, TouchEx.ILongTouchMessage
{
    private class BoxElm {
        public uint ep { get; set; }
        public EPRewardLotteryStrongBox box { get; set; }
    }

    /// <summary>
    /// EP全体演出処理中
    /// </summary> 
    private bool isTotalEpBusy;

    /// <summary>
    /// 報酬リスト処理中
    /// </summary> 
    private bool isRewardBusy;

    /// <summary>
    /// Reads true while either flag is set; the setter sets both flags at once.
    /// </summary>
    public bool IsBusy { get { return this.isTotalEpBusy || this.isRewardBusy; } private set { this.isTotalEpBusy = value; this.isRewardBusy = value; } }

    // ワークデータ
    private EPRewardLottery.WorkData _data;

    [SerializeField] private Button _okButton;
    [SerializeField] private Text _winEp;
    [SerializeField] private Text _maxEp;
    [SerializeField] private Slider _barSlider;
    [SerializeField] private GameObject _rewardBase;     // 報酬リストを含む要素
    [SerializeField] private GameObject _barContent;
    [SerializeField] private GameObject _boxPrefab;
    [SerializeField] private GameObject _boxTemplate;
    [SerializeField] private ScrollRect _rewardList;
    [SerializeField] private GameObject _rewardPrefab;
    [SerializeField] private GameObject _rewardTemplate;

    private List<BoxElm> _normaBoxList = new List<BoxElm>();

    /// <summary>
    /// Handle of the looping gauge sound; 0 means none is playing.
    /// </summary>
    int _seGaugeId = 0;


    /// <summary>
    /// The templates are hidden so only instantiated copies are shown.
    /// </summary>
    void Start()
    {
        this._rewardTemplate.SetActive(false);
        this._boxTemplate.SetActive(false);
    }

    void OnDestroy()
    {
        // Stops the loop sound if the object is destroyed while the gauge is still running.
        this.stopGaugeSE();
    }

    /// <summary>
    /// 報酬追加
    /// </summary>
    void addRewardList(EPRewardLottery.RewardElm elm)
    {
        GameObject obj = GameObject.Instantiate(this._rewardPrefab, this._rewardList.content.transform, false);
        // Each new reward goes first, so the most recent one appears at the top of the list.
        obj.transform.SetAsFirstSibling();

        EPRewardLotteryRewardItem item = obj.GetComponent<EPRewardLotteryRewardItem>();
        item.Setup(this.gameObject, elm);
    }


    /// <summary>
    /// Shows the EP values, creates one box per norma, and leaves the screen in its pre-gauge
    /// state.
    /// </summary>
    public void Setup(EPRewardLottery.WorkData data)
    {
        // データ保持
        this._data = data;

        // 獲得EP項目セットアップ
        this._winEp.text = this._data.winEp.ToString();
        this._maxEp.text = this._data.maxEp.ToString();

        // バー設定
        float maxEp = System.Convert.ToSingle(this._data.maxEp);
        int rwdIdx = 0;

        foreach (var e in this._data.normas) {
            GameObject boxObj = GameObject.Instantiate(this._boxPrefab, this._barContent.transform, false);
            EPRewardLotteryStrongBox unit = boxObj.GetComponent<EPRewardLotteryStrongBox>();

            // Barに配置
            float barRate = Mathf.Clamp01(e.ep / maxEp);

            // リワード
            var reward = (rwdIdx < this._data.rewards.Count) ? this._data.rewards[rwdIdx] : null;

            // ボックスセットアップ
            unit.Setup(e.box, barRate, reward);
            this._normaBoxList.Add(new BoxElm() { ep=e.ep, box=unit });
            rwdIdx++;
        }

        // OK stays hidden, list scrolling stays off and the reward area stays hidden until the
        // gauge runs.
        SetInteractable(false);

        this._rewardBase.SetActive(false);
    }

    public void SetInteractable(bool interactable)
    {
        // OKボタン活性化
        this._okButton.gameObject.SetActive(interactable);

        // リワードリスト
        this._rewardList.enabled = interactable;
    }

    /// <summary>
    /// ゲームの清算処理を開始する
    /// </summary>
    public void StartLiquidation(float sec)
    {
        // A call made while the gauge is already running is ignored.
        if (!this.IsBusy) {
            this.IsBusy = true;
            StartCoroutine(this.liquidationProc(sec));
        }
    }


    /// <summary>
    /// 清算演出処理.
    /// </summary>
    IEnumerator liquidationProc(float totalSec)
    {
        // 煽りSE再生
        USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);

        this._rewardBase.SetActive(true);

        // リザルト演出
        yield return epProc(totalSec, (int idx) => {
            // The index is the box index, so a passed box beyond the reward count adds nothing.
            if (idx < _data.rewards.Count) addRewardList(_data.rewards[idx]);
        });

        // Clearing both flags here is what the controller waits for.
        this.isTotalEpBusy = false;
        this.isRewardBusy = false;
    }

    void startGaugeSE()
    {
        this._seGaugeId = USnd.AudioManager.Play(Ws.SoundManager.SE_EP_GAUGE_LOOP);
    }

    void stopGaugeSE()
    {
        if (this._seGaugeId != 0) {
            USnd.AudioManager.Stop(this._seGaugeId);
            this._seGaugeId = 0;
        }
    }

    /// <summary>
    /// 獲得EP演出処理.
    /// </summary>
    IEnumerator epProc(float totalSec, System.Action<int> boxPassProc = null)
    {
        float timer = 0.0f;

        // winEp is capped at maxEp. Example: totalSec 2, winEp 15 and maxEp 30 give 1 s. With
        // maxEp or winEp at 0, the duration is 0, so no sound plays, no box passes and the slider
        // goes straight to 0.
        float maxEp = System.Convert.ToSingle(this._data.maxEp);
        float winEp = System.Convert.ToSingle(this._data.winEp);

        // 獲得量が必要量を超えていたら丸める
        if (winEp > maxEp) winEp = maxEp;

        // 処理時間は獲得率に比例
        float sec=0.0f;
        float lastSliderValue = 0.0f;
        if (maxEp > 0) {
            sec = (winEp / maxEp) * totalSec;
            lastSliderValue = Mathf.Clamp01(winEp / maxEp);
        }
        if (sec > 0.0f) {
            startGaugeSE();

            int boxIndex = 0;

            yield return new WaitWhile(()=> {
                timer += Time.deltaTime;

                float rate = Mathf.Clamp01(timer / sec);
                // nowEp is truncated. Each frame, every unpassed box with EP at or below nowEp is
                // handled in list order, so a long frame can pass several boxes; a box behind a
                // higher one waits until that box is passed. Boxes above the capped winEp never
                // open.
                int nowEp = (int)(winEp * rate);
                // ボックスセット処理
                while (boxIndex < this._normaBoxList.Count) {
                    var elm = this._normaBoxList[boxIndex];

                    int boxEp = System.Convert.ToInt32(elm.ep);
                    if (boxEp > nowEp) break;
                    if (boxEp <= nowEp) {
                        if (boxPassProc != null) boxPassProc(boxIndex);

                        // ボックス発見演出.
                        elm.box.StartEffect();

                        boxIndex++;
                    }
                }
                // バーゲージ更新.
                this._barSlider.value = Mathf.Clamp01(nowEp / maxEp);

                // The frame in which timer reaches sec is processed at rate 1, so every box up to
                // winEp has passed by the time the wait ends.
                return timer < sec;
            });

            stopGaugeSE();
        }

        // Sets the exact final ratio, because the per-frame value came from truncated EP.
        this._barSlider.value = lastSliderValue;
    }

    public void OnSkipClicked()
    {
    }


    /// <summary>
    /// Only reward items that carry a card react to a long press.
    /// </summary>
    void TouchEx.ILongTouchMessage.OnLongTouched(GameObject sender)
    {
        var item = sender.GetComponent<EPRewardLotteryRewardItem>();
        if (item != null) {
            if (item.Card != null) {
                Debug.LogFormat("RewardItemが長押しされた CardId={0}", item.Card.CardId);
                StartCoroutine(this.dispCardDetailProc(item.Card));
            }
        }
    }

    /// <summary>
    /// Waits for any open dialog to close, shows the card detail, then waits until that dialog
    /// closes too.
    /// </summary>
    IEnumerator dispCardDetailProc(Ws.WorkData.Common.CardWork card)
    {
        // ダイアログ表示中なら一旦抜ける
        yield return new WaitWhile(() => {
            return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();
        });

        // カード詳細ダイアログ呼ぶ
        var eMode = UserCardDetailInfoPopup.EditMode.None;
        SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowUserCard(card, null, eMode);

        // ダイアログ表示中は抜ける
        yield return new WaitWhile(() => {
            return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();
        });
    }

    /// <summary>
    /// Sends OK to the IBasicActionNotify handler on the root object; does nothing if the root has
    /// no handler.
    /// </summary>
    public void OnOkButton()
    {
        var root = Ws.Util.GetRootObject(this.gameObject);
        if (ExecuteEvents.CanHandleEvent<IBasicActionNotify>(root)) {
            ExecuteEvents.Execute<IBasicActionNotify>(root, null,
                (target, eventData) => {
                    target.OnBasicActionNotify(BASIC_ACTION.TYPE.OK);
                }
            );
        }
    }
}
