/*
 * Modal dialog that announces received rewards. Open groups identical rewards, adds the
 * mail-delivered ones to the message, sizes the window to the text and requests one icon per
 * group. dialogMainProc then waits for those icons, plays the open animation, waits for OK or the
 * back key, closes the window and finally runs the caller's callback. IsBusy and IsOpen stay true
 * from Open until the close animation ends, and a second Open during that span is rejected.
 * RewardItem is the common shape that both Open overloads turn their input into.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Ws.WorkData.Common;
using System.Collections.Generic;
using System.Linq;

public class ItemGetDialog : MonoBehaviour, Ws.IBackKeyMessage {

    public class RewardItem {
        public RewardItem() {
            RewardCat1 = CSDEF.REWARD.CATE.NONE;
            RewardCat2 = 0;
            RewardCat3 = 0;
            RewardValue = 0;
            RewardIsMail = false;
        }

        /// <summary>
        /// A card-lottery result with a drawn card is shown as that card, with the CARD category
        /// and the card id in RewardCat2. With card id 0 the raw reward is kept.
        /// </summary>
        public RewardItem(Ws.WorkData.Result.Common.EpRewardDetailWork detail) {
            if (detail.Reward.RewardCat1 == CSDEF.REWARD.CATE.CARD_LOTTERY) {
                // カードガチャの場合はカードを表示
                if (detail.Card.CardId != 0) {
                    Set(CSDEF.REWARD.CATE.CARD, detail.Card.CardId);
                }
                else {
                    // 重複していればオーブ 
                    Set(detail.Reward.RewardCat1, detail.Reward.RewardCat2, detail.Reward.RewardCat3, detail.Reward.RewardValue, detail.Reward.IsMail);
                }
            }
            else {
                Set(detail.Reward.RewardCat1, detail.Reward.RewardCat2, detail.Reward.RewardCat3, detail.Reward.RewardValue, detail.Reward.IsMail);
            }
        }

        public RewardItem(RewardWork work) {
            Set(work.RewardCat1, work.RewardCat2, work.RewardCat3, work.RewardValue, work.IsMail);
        }


        public CSDEF.REWARD.CATE RewardCat1 { get; set; }
        public uint RewardCat2 { get; set; }
        public uint RewardCat3 { get; set; }
        public uint RewardValue { get; set; }
        public bool RewardIsMail { get; set; }

        public void Set(CSDEF.REWARD.CATE cat1 = CSDEF.REWARD.CATE.NONE, uint cat2 = 0, uint cat3 = 0, uint value = 0, bool mail = false) {
            RewardCat1 = cat1;
            RewardCat2 = cat2;
            RewardCat3 = cat3;
            RewardValue = value;
            RewardIsMail = mail;
        }
    }

    [SerializeField]
    private WindowAction _windowAction;
    [SerializeField]
    private Text _titleText;
    [SerializeField]
    private Text _msgText;

    [SerializeField]
    private RectTransform _effectRoot;
    [SerializeField]
    private List<RewardElm> _rewardElmList = new List<RewardElm>();

    [SerializeField]
    private Image _frameImage;
    [SerializeField]
    private List<Image> _buttonImages;

    [SerializeField]
    private Sprite _frameDefault;
    [SerializeField]
    private Sprite _frameTournament;

    [SerializeField]
    private Sprite _buttonDefault = null;
    [SerializeField]
    private Sprite _buttonTournament = null;

    [SerializeField]
    private PopupBase _popup = null;

    public const int MAX_REWRDS_NUM = 3;
    const int LINE_HEIGHT = 30;
    const int MAX_LINE_NUM = 18;
    const int MIN_HEIGHT = 550;
    const int MAX_HEIGHT = 1090;

    const string LWF_NAME = "Obj_eff_item_get_focus01_lwf";
    const string INFO_NAME = "Obj_eff_item_get_focus01_info";

    [System.Serializable]
    private class RewardElm {

        [SerializeField]
        Image iconImg;
        [SerializeField]
        Text numText;

        public void Clear() {
            SetSpriteAndValue(null,0);
        }

        /// <summary>
        /// An amount of 0 leaves the count text empty instead of showing 0.
        /// </summary>
        public void SetSpriteAndValue(Sprite spr, uint num) {
            ExtImage.SetSpriteAndEnabled(iconImg, spr);
            if (numText != null) {
                numText.text = (num == 0) ? string.Empty : num.ToString();
            }
        }

        public void SetActive(bool isActive){
            iconImg.gameObject.SetActive(isActive);
        }
    }



    /// <summary>
    /// _loadedNum counts the icon callbacks that have arrived; dialogMainProc waits until it
    /// reaches _rewardNum.
    /// </summary>
    private int _rewardNum = 0;
    private int _loadedNum = 0;

    /// <summary>
    /// Set by the OK button or the back key; dialogMainProc resets it just before it starts waiting
    /// for it.
    /// </summary>
    private bool _reqClose = false;

    public bool IsBusy { get; private set; }
    public bool IsOpen { get; private set; }  // Inactive状態では無い。表示中or表示してから閉じるまで

    /// <summary>
    /// Every reward slot starts empty and hidden, and the window stays inactive until
    /// dialogMainProc opens it. The focus effect is loaded once under _effectRoot.
    /// </summary>
    void Start() {

        foreach (var elm in _rewardElmList) {

            elm.Clear();
            elm.SetActive(false);
        }

        _windowAction.SetActive(false);

        LWFLoader.CreateLWF(_effectRoot, "ws/menu/menu_common", LWF_NAME, INFO_NAME, 0);
    }

    void resizeMessageRect(string msg) {

        int lineNum = Ws.Util.GetLineNum(msg);
        if (lineNum <= 0) {
            // 論理上はあり得ないが念のためのガード
            lineNum = 1;
        }
        RectTransform rt = this.transform as RectTransform;
        // Height grows by LINE_HEIGHT per line from MIN_HEIGHT, bounded by MIN_HEIGHT and
        // MAX_HEIGHT. For example, 3 lines give 550 + 90 = 640, 18 lines give 1090, and more lines
        // stay at MAX_HEIGHT.
        int height = Ws.Util.Clamp(MIN_HEIGHT + (lineNum * LINE_HEIGHT), MIN_HEIGHT, MAX_HEIGHT);
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
    }


    /// <summary>
    /// ダイアログ表示
    /// </summary>
    /// <param name="title">タイトル</param>
    /// <param name="message">メインメッセージ</param>
    /// <param name="rewards">報酬の配列。0～4</param>
    /// <param name="callback">完了コールバック</param>
    public void Open(string title, string message, RewardItem[] rewards, System.Action callback = null, bool isTournament = false) {

        if (IsBusy || IsOpen) {
            Debug.LogError("動作中に再度オープンしようとしています");
            return;
        }

        IsBusy = true;
        IsOpen = true;

        // Back-key messages go to this object and end in OnBackKeyRecieved.
        _popup.SetBackKeyMessageTransferObject(this.gameObject);

        RewardItem[] targets = rewards;


        // Rewards with the same three categories become one group. For example, two entries of one
        // item with values 100 and 50 show as a single slot reading 150.
        IGrouping<GroupKey<CSDEF.REWARD.CATE, uint, uint>, RewardItem>[] groups =
            targets.GroupBy(rw => new GroupKey<CSDEF.REWARD.CATE, uint, uint>(rw.RewardCat1, rw.RewardCat2, rw.RewardCat3)).ToArray();


        // The mail flag is read from the first item of each group only.
        IEnumerable<IGrouping<GroupKey<CSDEF.REWARD.CATE, uint, uint>, RewardItem>> mailGroups =
            groups.Where(r => r.First().RewardIsMail == true);
        if (mailGroups.Count() > 0) {
            // "以下のアイテムは配布ボックスに送られました。"
            message = message + "\n";

            foreach (var mailGroup in mailGroups) {
                // メール要素は1種類しかもたないので、最初の1件のみ参照
                RewardItem mailReward = mailGroup.First();
                message = message + string.Format(Ws.TextResources.GetText("TXT_MB__00031"), Ws.ItemUtil.GetRewardName(mailReward.RewardCat1, mailReward.RewardCat2, mailReward.RewardCat3));
                message = message + "\n";
            }
        }

        resizeMessageRect(message);
        _titleText.text = title;
        _msgText.text = message;

        // Reset before the requests below, since their callbacks increment it, possibly at once.
        _loadedNum = 0;

        _rewardNum = Ws.Util.Clamp(groups.Length, MAX_REWRDS_NUM);

        foreach (var elm in _rewardElmList) {
            elm.SetActive(false);
        }

        // dialogMainProc waits for _rewardNum callbacks, but only indices below
        // _rewardElmList.Count request an icon, so the slot list needs at least _rewardNum
        // entries.
        for (int i = 0; i < _rewardNum; i++) {

            var group = groups[i];

            if (i < _rewardElmList.Count) {

                RewardElm elm = _rewardElmList[i];

                // 同じ報酬なので、どの報酬もアイコン情報は一緒のはず
                RewardItem rewardItem = group.First();

                // その報酬の数 の合計（種類判定だけはしているので、全て同じアイテムのはず）
                uint targetRewardNum = (uint)group.Sum(rw => rw.RewardValue);

                // アイコンのみ取得したい。
                Ws.TextureLoader.IconAgent.ExecSprite(
                    (spr) => {
                        elm.SetActive(true);
                        elm.SetSpriteAndValue(spr, targetRewardNum);
                        _loadedNum++;
                    }, rewardItem.RewardCat1, rewardItem.RewardCat2, rewardItem.RewardCat3);

            }

        }

        ChangeDesign(isTournament);

        // Display happens in the coroutine, so Open returns before the dialog is visible.
        StartCoroutine(dialogMainProc(callback));
    }

    /// <summary>
    /// ダイアログ表示
    /// </summary>
    /// <param name="title">タイトル</param>
    /// <param name="message">メインメッセージ</param>
    /// <param name="rewards">報酬の配列。0～4</param>
    /// <param name="callback">完了コールバック</param>
    public void Open(string title, string message, RewardWork[] rewards, System.Action callback = null, bool isTournament = false) {
        // Converts each RewardWork to a RewardItem and passes them to the main overload.
        Open(title,message,
            rewards.Select(
                reward => {
                    return new RewardItem(reward);
                }
            ).ToArray()
        ,callback, isTournament);
    }

    /// <summary>
    /// Runs the dialog from icon loading to close. The callback runs only after the close animation
    /// ends and the flags are cleared, so it may call Open again.
    /// </summary>
    IEnumerator dialogMainProc(System.Action callback) {

        yield return new WaitWhile(() => { return _loadedNum < _rewardNum; });

        USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);
        _windowAction.Open();
        yield return new WaitWhile(() => { return _windowAction.IsBusy; });

        // Cleared after the open animation, so an OK pressed while the window was still opening
        // does not close it.
        _reqClose = false;
        USnd.AudioManager.Play(Ws.SoundManager.SE_ITEM_GET);
        yield return new WaitWhile(() => { return !_reqClose; });
        _windowAction.Close();
        yield return new WaitWhile(() => { return _windowAction.IsBusy; });

        IsBusy = false;
        IsOpen = false;

        if (callback != null) {
            callback();
        }

    }

    // UI
    public void OnOkButtonClicked() {
        // Only the first press per wait counts and plays the OK sound.
        if (!_reqClose) {
            _reqClose = true;
            USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
        }
    }

    /// <summary>
    /// 表示変更
    /// </summary>
    void ChangeDesign(bool isTournament) {

        // Tournament style uses white title text and the tournament frame and button sprites.
        // Otherwise the defaults are restored, so a reused dialog never keeps the previous style.
        Color titleColor = Color.black;
        Sprite framespr = _frameDefault;
        Sprite btnspr = _buttonDefault;
        if (isTournament) {
            titleColor = Color.white;
            framespr = _frameTournament;
            btnspr = _buttonTournament;
        }
         _titleText.color = titleColor;
         _frameImage.sprite = framespr;
        foreach(var btn in _buttonImages) {
            btn.sprite = btnspr;
        }
    }

    /// <summary>
    /// The back key acts exactly like the OK button.
    /// </summary>
    void Ws.IBackKeyMessage.OnBackKeyRecieved() {
        OnOkButtonClicked();
    }
}
