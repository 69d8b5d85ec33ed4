/*
 * Turns the match result's EP reward work into screen data, places or loads the screen body, and
 * plays the gauge before letting the player leave. setLocalData builds the norma list from master
 * data and pairs each reward detail with a norma box by position. Start sets up the body while the
 * leader shows loading, and the gauge coroutine starts later, once the scene has appeared. When
 * the gauge finishes, _isComplete lets the back key end the scene, and _isEndScene makes endScene
 * run at most once. Option holds a shared pending destination that endScene uses and clears before
 * falling back to MatchDataManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.EventSystems;
using Ws;
using Ws.SceneControllerMessage;
using Ws.WorkData;

namespace EPRewardLottery
{
    public static class Option
    {
        /// <summary>
        /// Creates the shared instance on the first call and returns that same instance afterwards,
        /// so a destination set here stays until ClearSceneParam is called.
        /// </summary>
        public static ImplCls Impl()
        {
            if (_impl == null) _impl = new ImplCls();
            return _impl;
        }
        private static ImplCls _impl = null;

        public class ImplCls
        {
            public SceneManager.Action SceneAction { get; private set; }
            public string SceneName { get; private set; }
            public void ClearSceneParam() { this.SetSceneParam(SceneManager.Action.None); }
            /// <summary>
            /// Stores the destination that endScene reads; the name defaults to null when only an
            /// action is given.
            /// </summary>
            public void SetSceneParam(SceneManager.Action action, string name = null)
            {
                this.SceneAction = action;
                this.SceneName = name;
            }
        }
    }

    /// <summary>
    /// One threshold on the EP bar: the box type it awards and the EP needed to reach it.
    /// </summary>
    public class NormaElm {
        public CSDEF.REWARD.BOX box { get; set; }
        public uint ep { get; set; }
    }

    /// <summary>
    /// One earned reward; sub1 and sub2 hold the second and third reward category values, box is
    /// the norma box paired by position, and card is set only for card rewards.
    /// </summary>
    public class RewardElm {
        public CSDEF.REWARD.CATE cate { get; set; }
        public uint sub1 { get; set; }
        public uint sub2 { get; set; }
        public uint num { get; set; }
        public CSDEF.REWARD.BOX box { get; set; }
        public bool rare { get; set; }
        public Ws.WorkData.Common.CardWork card { get; set; }
    }

    // 画面初期化情報
    public class WorkData
    {
        /// <summary>
        /// winEp is the EP earned; maxEp is the largest kept norma EP and serves as the bar's full
        /// scale.
        /// </summary>
        public uint winEp = 0;
        public uint maxEp = 0;

        public List<NormaElm> normas = new List<NormaElm>();
        public List<RewardElm> rewards = new List<RewardElm>();
    }

    public class SwitchData
    {
        public static CSDEF.MATCH.TYPE matchType { get; set; }
        public static CSDEF.SP_MATCH.CAT spMatchCat { get; set; }
    }
}

[RequireComponent(typeof(TransitionLeader))]
public class EPRewardLotteryController : MonoBehaviour , ISceneInfo.BackKey, IBasicActionNotify, IBackKeyMessage
{
    // ゲージ増加時間
    const float GAUGE_FULL_SEC = 2.0f;

    [SerializeField]
    private GameObject _root;

    private TransitionLeader _leader;
    private EPRewardLotteryBaseObj _base;

    private bool _isComplete = false;
    private bool _isEndScene = false;

    // リソース参照用
    readonly string BUNDLE_PATH = "ws/menu/match/ep/menu_match_ep_reward";
    readonly string ASSET_BASE = "EPRewardLotteryBaseObj";

    private EPRewardLottery.WorkData _dummyData = new EPRewardLottery.WorkData();   // 仮データ
    private EPRewardLottery.WorkData _data = new EPRewardLottery.WorkData();        // 情報

    bool ISceneInfo.BackKey.Enable()
    {
        return true;
    }

    void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    /// <summary>
    /// Rebuilds _data from the reward work: norma entries first, then rewards, which depend on the
    /// final norma count and order.
    /// </summary>
    void setLocalData(Ws.WorkData.Result.Common.EpRewardWork wkEpReward)
    {
        _data.winEp = wkEpReward.Ep;
        _data.maxEp = 0;

        _data.normas.Clear();

        // When the master lookup returns null, normas stay empty and maxEp stays 0, so no boxes
        // are placed and the gauge does not animate.
        var epRewardMst = Ws.MasterData.EpReward[wkEpReward.EpRewardId];
        if (epRewardMst != null) {

            ReadOnlyCollection<uint> epRewardBoxCats = epRewardMst.GetEpRewardBoxCats();
            ReadOnlyCollection<uint> normaEps = epRewardMst.GetNormaEps();

            // Box categories and norma EPs are parallel lists read at the same index, and NONE
            // entries are dropped. Example: cats [A, NONE, B] with eps [10, 20, 30] gives normas
            // (A,10),(B,30) and maxEp 30.
            for (int ii = 0; ii < epRewardBoxCats.Count; ii++) {
                CSDEF.REWARD.BOX      box = (CSDEF.REWARD.BOX)epRewardBoxCats[ii];
                uint ep  = normaEps[ii];

                if (box == CSDEF.REWARD.BOX.NONE) continue;

                _data.normas.Add(new EPRewardLottery.NormaElm() { box=box, ep=ep });

                if (_data.maxEp < normaEps[ii]) _data.maxEp = normaEps[ii];
            }
        }

        // 獲得報酬.
        _data.rewards.Clear();

        int rewardIndex = 0;
        foreach (var ww in wkEpReward.EpRewardDetails) {
            // The n-th reward detail takes the box of the n-th kept norma; details past the norma
            // count get NONE.
            var norma = (rewardIndex < _data.normas.Count) ? _data.normas[rewardIndex].box : CSDEF.REWARD.BOX.NONE;
            CSDEF.REWARD.CATE cate  = ww.Reward.RewardCat1;
            uint    cate2 = ww.Reward.RewardCat2;
            uint    cate3 = ww.Reward.RewardCat3;
            uint    value = ww.Reward.RewardValue;
            Ws.WorkData.Common.CardWork  card  = null;

            // The card is kept for both card kinds so a long press can open its detail dialog.
            if (cate == CSDEF.REWARD.CATE.CARD || cate == CSDEF.REWARD.CATE.CARD_LOTTERY) {
                card = ww.Card;

                // 抽選カードの場合は、カードに書き換えてしまう
                if (cate == CSDEF.REWARD.CATE.CARD_LOTTERY) {
                    // A lottery card becomes a plain card whose second category is the drawn card
                    // id, so later name and icon lookups show the drawn card.
                    cate  = CSDEF.REWARD.CATE.CARD;
                    cate2 = card.CardId;
                    cate3 = 0;
                }
            }

            bool rare = false;
            // A zero or unknown probability id leaves the reward not rare.
            if (ww.RewardProbId != 0 && MasterData.RewardProb.Exists(ww.RewardProbId)) {
                var rewardProb = MasterData.RewardProb[ww.RewardProbId];
                rare = rewardProb.IsHighlight;
            }

            _data.rewards.Add(new EPRewardLottery.RewardElm() {
                cate = cate,
                sub1 = cate2,
                sub2 = cate3,
                num = value,
                box = norma,
                card = card,
                rare = rare,
            });

            rewardIndex++;
        }
    }

    /// <summary>
    /// The leader's loading flag stays true until the body has been set up.
    /// </summary>
    IEnumerator Start()
    {
        _leader.IsLoading = true;

        // 取得したワークからデータを設定
        var wkEpReward = MatchDataManager.GetResultEPReward();
        setLocalData(wkEpReward);

        // 予めシーン内に設定されていないければ、ロード側で作成
        var testBase = this._root.transform.GetComponentInChildren<EPRewardLotteryBaseObj>();
        if (testBase != null) {
            _base = testBase;
        } else {
            var asyncBase = AsBundleManager.LoadAssetAsync(BUNDLE_PATH, ASSET_BASE, typeof(GameObject));
            yield return asyncBase;

            var prefab = asyncBase.GetAsset<GameObject>();
            GameObject goBase = GameObject.Instantiate(prefab, _root.transform, false);
            _base = goBase.GetComponentInChildren<EPRewardLotteryBaseObj>();

            AsBundleManager.UnloadAssetBundle(BUNDLE_PATH);
        }

        // Setup must come before liquidationProc, which drives _base.
        this._base.Setup(_data);

        _leader.IsLoading = false;
    }

    void OnAppearSceneStart()
    {
        // フッター・ヘッダー非表示
        MenuManager.Instance.SetHeaderActive(false);
        MenuManager.Instance.SetFooterActive(false);
    }

    void OnAppearSceneEnd()
    {
        // The gauge runs only once the appear transition has finished.
        StartCoroutine(this.liquidationProc());
    }

    
    /// <summary>
    /// Waits briefly, runs the gauge for GAUGE_FULL_SEC at full scale, polls IsBusy until the body
    /// is done, then shows OK and sets _isComplete so the back key can end the scene.
    /// </summary>
    IEnumerator liquidationProc()
    {
        yield return new WaitForSeconds(0.2f);

        // ゲームの清算処理発動
        float gaugeSec = GAUGE_FULL_SEC;
        this._base.StartLiquidation(gaugeSec);     // ゲージ満タン時間 sec.

        yield return new WaitWhile(() => {
            return this._base.IsBusy;
        });

        // OKを可とする
        this._base.SetInteractable(true);

        _isComplete = true;
    }

    void OnDisappearSceneStart()
    {
    }

    void OnDisappearSceneEnd()
    {
    }


    /// <summary>
    /// Plays the OK sound and requests the next scene. A pending Option destination takes priority
    /// and is cleared so it does not carry over to a later visit; otherwise the destination comes
    /// from MatchDataManager.
    /// </summary>
    private void endScene()
    {
        if (this._isEndScene) return;

        this._isEndScene = true;

        USnd.AudioManager.Play(SoundManager.SE_OK);

        // 拠点移動先設定
        var sceneAction = EPRewardLottery.Option.Impl().SceneAction;
        var sceneName = EPRewardLottery.Option.Impl().SceneName;

        if (sceneAction != SceneManager.Action.None) {
            EPRewardLottery.Option.Impl().ClearSceneParam();
        } else {
            var sceneInfo = MatchDataManager.GetNextSceneFromEPReward();
            sceneAction = sceneInfo.Action;
            sceneName = sceneInfo.Name;
        }

        SceneManager.Instance.RequestScene(sceneAction, sceneName, null, false);
    }

    /// <summary>
    /// OKボタン押下(SceneCntrollerから呼び返しリスナー)
    /// </summary>
    void IBasicActionNotify.OnBasicActionNotify(BASIC_ACTION.TYPE type)
    {
        if (type == BASIC_ACTION.TYPE.OK) {
            // _isComplete is not checked here; the OK button stays hidden until liquidationProc
            // enables it.
            if (!this._isEndScene) this.endScene();
        }
    }

    /// <summary>
    /// バックキー(IBackKeyMessageから呼ばれるメッセージ)
    /// </summary>
    void IBackKeyMessage.OnBackKeyRecieved()
    {
        // A back press before the gauge finishes, or after the scene has ended, only plays the NG
        // sound.
        if (_isComplete && !this._isEndScene) {
            this.endScene();
        } else {
            USnd.AudioManager.Play(SoundManager.SE_NG);
        }
    }
}
