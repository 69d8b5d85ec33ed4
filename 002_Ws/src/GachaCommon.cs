/*
 * Builds and holds the per-draw data for a gacha presentation from a server draw result
 * (GachaDispWork), in one shared LocalPlayData that GetLocalPlayData returns. SetupLocalData runs
 * LocalPlayData.Setup, which first loads the cached GachaConfig through LoadConfig and then clears
 * the previous draw. It then copies rewards, bonuses and balls, picks a billboard texture and
 * corner captions, and rolls the shot effect, kira and high-grade flags. It may also raise the
 * shot ball through a rank-up lottery. GetGachaLotteryIds picks the lottery master rows for the
 * next draw, which callers can pass to SetupLocalData as lotteryIds.
 */
using gacha;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ws;
using Debug = UnityEngine.Debug;

public static class GachaCommon
{
    /// <summary>
    /// One ball of the draw, copied from GachaDispWork.Balls; chanceUpParamOverride compares ballId
    /// against shootBallId.
    /// </summary>
    public class FlowBallElm
    {
        public uint ballId { get; set; }

        public uint prob { get; set; }
    }

    /// <summary>
    /// One draw result as Setup fills it: card fields for card rewards, otherwise the three reward
    /// categories and rewardNum.
    /// </summary>
    public class RewardItemElm
    {
        public bool isNew { get; set; }
        /// <summary>
        /// Item rewards never set cardId, so it stays 0 and this reads false.
        /// </summary>
        public bool isCard => cardId != 0;
        public uint cardId { get; set; }

        public bool isKira { get; set; }

        public ulong userCardId { get; set; }

        public CSDEF.REWARD.CATE rewardCat1 { get; set; }

        public uint rewardCat2 { get; set; }

        public uint rewardCat3 { get; set; }

        public uint rewardNum { get; set; }
    }

    public class BonusItemElm
    {
        public CSDEF.REWARD.CATE rewardCat1 { get; set; }

        public uint rewardCat2 { get; set; }

        public uint rewardCat3 { get; set; }

        public uint rewardNum { get; set; }

        public bool isMail { get; set; }
    }

    public class PanelElm
    {
        /// <summary>
        /// Sort key for leftupCaptionList; Setup orders captions with the highest value first.
        /// </summary>
        public uint prioriy { get; set; }

        public string prefabName { get; set; }

        public string numName { get; set; }
    }

    /// <summary>
    /// Per-draw state rebuilt by Setup; the one instance in _playData is reused across draws.
    /// </summary>
    public class LocalPlayData
    {
        /// <summary>
        /// Clear replaces this with a new list instead of emptying it, so a reference taken earlier
        /// keeps its old contents.
        /// </summary>
        public List<int> debugUnuseObjectId = new List<int>();

        public List<FlowBallElm> flowBallList = new List<FlowBallElm>();

        public List<PanelElm> leftupCaptionList = new List<PanelElm>();

        public List<RewardItemElm> rewardItemList = new List<RewardItemElm>();

        public List<BonusItemElm> bonusItemList = new List<BonusItemElm>();

        /// <summary>
        /// Clear does not touch this; Setup overwrites it with the team's home uniform on every
        /// run.
        /// </summary>
        public WorkData.Common.UniformWork uniformWork;

        public string gachaSceneTakesName { get; set; }

        /// <summary>
        /// Neither Setup nor Clear assigns isMirror or isItemDisp, so values set on the shared
        /// instance carry over between draws.
        /// </summary>
        public bool isMirror { get; set; }

        public bool isItemDisp { get; set; }

        public RewardType rewardType { get; set; }

        public uint gachaId { get; set; }

        public CSDEF.GACHA.GACHA_EFFECT_CAT effectCat { get; set; }

        public uint shootBallId { get; set; }

        public bool shootIsKira { get; set; }

        public string billboardName { get; set; }

        public string scenePlay2dAfter { get; set; }

        public string sceneResultAfter { get; set; }

        public uint playerModelCardId { get; set; }

        public bool IsHighGradeEffect { get; set; }

        public MODE_DISP modeDisp { get; set; }

        public string VoiceVariant { get; set; }

        public bool useWideSekiban { get; set; }

        /// <summary>
        /// Resets fields to their defaults before Setup refills them; the lists must be emptied
        /// because Setup only appends. playerModelCardId falls back to 1 and gachaSceneTakesName to
        /// the same text as DefaultGachaSceneTakesName.
        /// </summary>
        public void Clear()
        {
            rewardType = RewardType.None;
            gachaId = 0u;
            effectCat = CSDEF.GACHA.GACHA_EFFECT_CAT.NONE;
            shootBallId = 0u;
            shootIsKira = false;
            flowBallList.Clear();
            billboardName = string.Empty;
            leftupCaptionList.Clear();
            rewardItemList.Clear();
            bonusItemList.Clear();
            scenePlay2dAfter = string.Empty;
            sceneResultAfter = string.Empty;
            playerModelCardId = 1u;
            IsHighGradeEffect = false;
            modeDisp = MODE_DISP.DEFAULT;
            gachaSceneTakesName = "normal";
            useWideSekiban = false;
            debugUnuseObjectId = new List<int>();
        }

        /// <summary>
        /// Checks whether an effect category fits the current balls and, for some categories, moves
        /// shootBallId down. It collects flow balls with a lower id than the shot ball. For
        /// example, with flow balls 1, 3 and 5 and shot ball 5 the list is {1, 3}. BALL_RARITY_DOWN
        /// then shoots 1 or 3 at random, and the voice categories shoot 3, the largest. Any
        /// category that needs a lower ball returns false when none exists.
        /// </summary>
        private bool chanceUpParamOverride(CSDEF.GACHA.GACHA_EFFECT_CAT cat)
        {
            List<uint> list = new List<uint>();
            foreach (FlowBallElm flowBall in flowBallList)
            {
                if (flowBall.ballId < shootBallId)
                {
                    list.Add(flowBall.ballId);
                }
            }
            // Random pick; Random.Range with int bounds excludes the upper bound, so the index
            // stays inside the list. It gives 0 on an empty list, but every caller checks for
            // empty first.
            Func<List<uint>, uint> func = (List<uint> ids) => (ids.Count != 0) ? ids[UnityEngine.Random.Range(0, ids.Count)] : 0u;
            // Largest id in the list, or 0 when the list is empty.
            Func<List<uint>, uint> func2 = delegate (List<uint> ids)
            {
                var result2 = 0u;
                foreach (uint item in ids)
                {
                    if (result2 < item)
                    {
                        result2 = item;
                    }
                }
                return result2;
            };
            switch (cat)
            {
                // NONE and any category not listed need no lower ball, so they are always accepted
                // unchanged.
                case CSDEF.GACHA.GACHA_EFFECT_CAT.NONE:
                default:
                    return true;
                case CSDEF.GACHA.GACHA_EFFECT_CAT.BALL_RARITY_DOWN:
                    if (list.Count == 0)
                    {
                        return false;
                    }
                    shootBallId = func(list);
                    return true;
                // These categories only require that a lower ball exists; shootBallId is left as
                // it is.
                case CSDEF.GACHA.GACHA_EFFECT_CAT.ALL_BALL_RARITY_CHANGE:
                case CSDEF.GACHA.GACHA_EFFECT_CAT.LEFT_FOOT_SHOOT_FROM_RIGHTSIDE:
                case CSDEF.GACHA.GACHA_EFFECT_CAT.LEFT_FOOT_SHOOT_FROM_LEFTSIDE:
                case CSDEF.GACHA.GACHA_EFFECT_CAT.GOLDEN_KICKER:
                    if (list.Count == 0)
                    {
                        return false;
                    }
                    return true;
                case CSDEF.GACHA.GACHA_EFFECT_CAT.VOICE_BALLFLYING_1:
                case CSDEF.GACHA.GACHA_EFFECT_CAT.VOICE_BALLFLYING_2:
                case CSDEF.GACHA.GACHA_EFFECT_CAT.VOICE_WHITEOUT_1:
                case CSDEF.GACHA.GACHA_EFFECT_CAT.VOICE_WHITEOUT_2:
                    if (list.Count == 0)
                    {
                        return false;
                    }
                    shootBallId = func2(list);
                    return true;
            }
        }

        /// <summary>
        /// Rolls a presentation effect, but only when the shot ball id is 5; otherwise NONE. It
        /// selects the GachaEffect master row with the highest GradeCond that does not exceed the
        /// target card's grade. When rows tie, the later one wins because the test uses &lt;=. A
        /// roll in 0..999 is then walked through the row's cumulative PROB_CATS, and the first
        /// position whose running sum exceeds the roll gives the category, counted from 1. For
        /// example, with probs 100 and 50 a roll of 120 passes 100 and stops at 150, giving
        /// category 2. A roll at or above the total gives NONE.
        /// </summary>
        private CSDEF.GACHA.GACHA_EFFECT_CAT getEffectCategory(WorkData.Result.Common.GachaDispWork wkDisp)
        {
            if (wkDisp.ShootBallId != 5)
            {
                return CSDEF.GACHA.GACHA_EFFECT_CAT.NONE;
            }
            WorkData.Common.CardWork cardWork = getTargetCardWork(wkDisp);
            // With no target card the grade becomes 0, so only rows with GradeCond 0 can match.
            uint num = ((cardWork != null) ? cardWork.CardId : 0);
            MasterCard masterCard = ((num != 0) ? MasterData.Card[num] : null);
            MasterGachaEffect masterGachaEffect = null;
            var result = 0u;
            uint num2 = ((masterCard != null) ? masterCard.CardGrade : 0);
            foreach (MasterGachaEffect item in MasterData.GachaEffect)
            {
                if (result <= item.GradeCond && item.GradeCond <= num2)
                {
                    result = item.GradeCond;
                    masterGachaEffect = item;
                }
            }
            if (masterGachaEffect == null)
            {
                return CSDEF.GACHA.GACHA_EFFECT_CAT.NONE;
            }
            uint num3 = (uint)UnityEngine.Random.Range(0, 1000);
            CSDEF.GACHA.GACHA_EFFECT_CAT result2 = CSDEF.GACHA.GACHA_EFFECT_CAT.NONE;
            int num4 = 1;
            var result3 = 0u;
            foreach (uint item2 in masterGachaEffect.PROB_CATS())
            {
                result3 += item2;
                if (num3 < result3)
                {
                    result2 = (CSDEF.GACHA.GACHA_EFFECT_CAT)num4;
                    break;
                }
                num4++;
            }
            return result2;
        }

        /// <summary>
        /// Prefers the user's owned card looked up by UserCardId, falls back to the result's
        /// embedded card when it exists, and returns null for a null result or when neither
        /// applies.
        /// </summary>
        private WorkData.Common.CardWork getRewardCardWork(WorkData.Result.Common.GachaDisp.GachaResultWork wkRes)
        {
            WorkData.Common.CardWork result = null;
            if (wkRes != null)
            {
                if (wkRes.UserCardId != 0L)
                {
                    result = WorkData.Work.User.Cards[wkRes.UserCardId];
                }
                else if (wkRes.Card.Exists())
                {
                    result = wkRes.Card;
                }
            }
            return result;
        }

        private WorkData.Common.CardWork getTargetCardWork(WorkData.Result.Common.GachaDispWork wkDisp)
        {
            WorkData.Result.Common.GachaDisp.GachaResultWork targetGachaResultWork = getTargetGachaResultWork(wkDisp);
            return getRewardCardWork(targetGachaResultWork);
        }

        /// <summary>
        /// Returns the result at TargetIndex by counting through GachaResults, or null when the
        /// index is past the end.
        /// </summary>
        private WorkData.Result.Common.GachaDisp.GachaResultWork getTargetGachaResultWork(WorkData.Result.Common.GachaDispWork wkDisp)
        {
            uint num = 0u;
            foreach (WorkData.Result.Common.GachaDisp.GachaResultWork gachaResult in wkDisp.GachaResults)
            {
                if (num == wkDisp.TargetIndex)
                {
                    return gachaResult;
                }
                num++;
            }
            return null;
        }

        /// <summary>
        /// Empty results give None. CardOnly is kept only while every result carries a user card
        /// id, on itself or on its card. The first result without one stops the loop with
        /// ItemMixed.
        /// </summary>
        private RewardType getRewardType(WorkData.Result.Common.GachaDispWork wkDisp)
        {
            RewardType result = RewardType.None;
            foreach (WorkData.Result.Common.GachaDisp.GachaResultWork gachaResult in wkDisp.GachaResults)
            {
                if (gachaResult.UserCardId != 0L || gachaResult.Card.UserCardId != 0L)
                {
                    if (result == RewardType.None)
                    {
                        result = RewardType.CardOnly;
                    }
                    continue;
                }
                result = RewardType.ItemMixed;
                break;
            }
            return result;
        }

        private bool isShootBallKira(WorkData.Result.Common.GachaDispWork wkDisp)
        {
            WorkData.Result.Common.GachaDisp.GachaResultWork targetGachaResultWork = getTargetGachaResultWork(wkDisp);
            WorkData.Common.CardWork rewardCardWork = getRewardCardWork(targetGachaResultWork);
            return rewardCardWork != null && rewardCardWork.IsKira;
        }

        /// <summary>
        /// Uses the default announcer unless the user's option exists and its voice id is a key of
        /// SoundVoiceAnnouncer. The result is the announcer and variant joined by an underscore.
        /// Any exception, such as a missing key, falls through to the fixed fallback string.
        /// </summary>
        private string getVoiceVariant()
        {
            try
            {
                int num = OptionLanguageBaseObj.GetDefaultAnnouncerId();
                if (WorkData.Work.User.Option.Exists() && MasterData.SoundVoiceAnnouncer.GetKeys().Contains((int)WorkData.Work.User.Option.LanguageVoiceId))
                {
                    num = (int)WorkData.Work.User.Option.LanguageVoiceId;
                }
                return MasterData.SoundVoiceAnnouncer[num].Announcer + "_" + MasterData.SoundVoiceAnnouncer[num].Variant;
            }
            catch
            {
            }
            return "jonkabira_jpn";
        }

        /// <summary>
        /// The order of steps matters. The config must be loaded before the kira, high-grade,
        /// rank-up and wide-board values read it. Clear must run before the lists are appended.
        /// shootBallId is set before chanceUpParamOverride may lower it, and the rank-up lottery,
        /// which runs last, can still replace it.
        /// </summary>
        public IEnumerator Setup(WorkData.Result.Common.GachaDispWork wkDisp, int[] lotteryIds = null)
        {
            yield return LoadConfig();
            Clear();
            playerModelCardId = GachaUtil.GetCaptainCard().CardId;
            VoiceVariant = getVoiceVariant();
            rewardType = getRewardType(wkDisp);
            // Adds one reward item per result, in result order: card data when a card is found,
            // reward categories otherwise.
            foreach (WorkData.Result.Common.GachaDisp.GachaResultWork gachaResult in wkDisp.GachaResults)
            {
                WorkData.Common.CardWork rewardCardWork = getRewardCardWork(gachaResult);
                if (rewardCardWork != null)
                {
                    rewardItemList.Add(new RewardItemElm
                    {
                        isNew = gachaResult.IsNew,
                        cardId = rewardCardWork.CardId,
                        isKira = rewardCardWork.IsKira,
                        userCardId = rewardCardWork.UserCardId
                    });
                    continue;
                }
                CSDEF.REWARD.CATE rewardCat = gachaResult.Reward.RewardCat1;
                uint rewardCat2 = gachaResult.Reward.RewardCat2;
                uint rewardCat3 = gachaResult.Reward.RewardCat3;
                uint rewardValue = gachaResult.Reward.RewardValue;
                rewardItemList.Add(new RewardItemElm
                {
                    isNew = gachaResult.IsNew,
                    rewardCat1 = rewardCat,
                    rewardCat2 = rewardCat2,
                    rewardCat3 = rewardCat3,
                    rewardNum = rewardValue
                });
            }
            // Bonus rewards are kept in their own list, apart from the draw results.
            foreach (WorkData.Common.RewardWork reward in wkDisp.Rewards)
            {
                bonusItemList.Add(new BonusItemElm
                {
                    rewardCat1 = reward.RewardCat1,
                    rewardCat2 = reward.RewardCat2,
                    rewardCat3 = reward.RewardCat3,
                    rewardNum = reward.RewardValue,
                    isMail = reward.IsMail
                });
            }
            gachaId = wkDisp.GachaId;
            shootBallId = wkDisp.ShootBallId;
            // Kira comes from the target card; a second lottery with KiraEffectProb out of 100
            // decides whether it stays on. It can only switch a kira shot off, never on.
            shootIsKira = isShootBallKira(wkDisp);
            if (shootIsKira)
            {
                shootIsKira = GachaUtil.Lottery(_gachaConfig.KiraEffectProb, 100f);
            }
            foreach (WorkData.Result.Common.GachaDisp.BallWork ball in wkDisp.Balls)
            {
                flowBallList.Add(new FlowBallElm
                {
                    ballId = ball.BallId,
                    prob = ball.Prob
                });
            }
            // The gacha master's billboard is used by default, and a non-empty texture on the draw
            // result overrides it.
            if (gachaId != 0)
            {
                MasterGacha masterGacha = MasterData.Gacha[gachaId];
                billboardName = masterGacha.BillboardTex;
            }
            if (!string.IsNullOrEmpty(wkDisp.BillboardTex))
            {
                billboardName = wkDisp.BillboardTex;
            }
            // Each lottery row adds up to two captions, skipping any with priority 0. The sort
            // places the highest priority first. The comparer never returns 0, so equal priorities
            // end up in no fixed order.
            if (lotteryIds != null)
            {
                foreach (int num in lotteryIds)
                {
                    MasterGachaLottery masterGachaLottery = MasterData.GachaLottery[num];
                    if (masterGachaLottery.LeftupCaption1Priority != 0)
                    {
                        PanelElm item = new PanelElm
                        {
                            prioriy = masterGachaLottery.LeftupCaption1Priority,
                            prefabName = masterGachaLottery.LeftupCaption1PrefabName,
                            numName = masterGachaLottery.LeftupCaption1Num
                        };
                        leftupCaptionList.Add(item);
                    }
                    if (masterGachaLottery.LeftupCaption2Priority != 0)
                    {
                        PanelElm item2 = new PanelElm
                        {
                            prioriy = masterGachaLottery.LeftupCaption2Priority,
                            prefabName = masterGachaLottery.LeftupCaption2PrefabName,
                            numName = masterGachaLottery.LeftupCaption2Num
                        };
                        leftupCaptionList.Add(item2);
                    }
                }
                leftupCaptionList.Sort((PanelElm a, PanelElm b) => (a.prioriy > b.prioriy) ? (-1) : 1);
            }
            // The rolled category is dropped to NONE when the balls cannot support it. Validating
            // it may also change shootBallId.
            effectCat = getEffectCategory(wkDisp);
            if (!chanceUpParamOverride(effectCat))
            {
                effectCat = CSDEF.GACHA.GACHA_EFFECT_CAT.NONE;
            }
            // The flag is on when any card reward's grade reaches HighGradeEffectBorder, and it
            // then survives only if HighGradeEffectProb wins a lottery out of 100.
            IsHighGradeEffect = rewardItemList.Any((RewardItemElm r) => r.isCard && MasterData.Card[r.cardId].CardGrade >= _gachaConfig.HighGradeEffectBorder);
            if (IsHighGradeEffect)
            {
                IsHighGradeEffect = GachaUtil.Lottery(_gachaConfig.HighGradeEffectProb, 100f);
            }
            uniformWork = WorkData.Work.User.Team.HomeUniform;
            // A successful rank-up replaces the shot ball chosen so far, including any change made
            // by chanceUpParamOverride; on null the current value is kept.
            shootBallId = getBallIdByRankupLottery(wkDisp) ?? shootBallId;
            gachaSceneTakesName = (string.IsNullOrEmpty(wkDisp.GachaPlaySceneTakesName) ? DefaultGachaSceneTakesName : wkDisp.GachaPlaySceneTakesName);
            // A wide board is used when the number of results reaches WideSekibanCardNum.
            useWideSekiban = wkDisp.GachaResults.Count >= _gachaConfig.WideSekibanCardNum;
        }

        /// <summary>
        /// Rank-up lottery for the target card with rarity id r. The rate is BallRankupRate[r], and
        /// the candidate is the ball of rarity r - 1. The candidate must appear in the draw's balls
        /// with a nonzero prob. For example, r = 3 uses rate index 3 and rarity 2's ball. It
        /// returns that ball id on a win and null on a loss or when any of these lookups fails.
        /// </summary>
        private uint? getBallIdByRankupLottery(WorkData.Result.Common.GachaDispWork wkDisp)
        {
            WorkData.Result.Common.GachaDisp.GachaResultWork targetGachaResultWork = getTargetGachaResultWork(wkDisp);
            WorkData.Common.CardWork rewardCardWork = getRewardCardWork(targetGachaResultWork);
            if (rewardCardWork == null)
            {
                Debug.LogWarning("rankup: card work not found");
                return null;
            }
            uint cardRarityId = MasterData.Card[rewardCardWork.CardId].CardRarityId;
            Debug.Log("rankup: original rarity: " + cardRarityId);
            // The Count check keeps the index inside the configured list; rarities beyond it count
            // as unconfigured.
            float? num = ((_gachaConfig.BallRankupRate.Count > cardRarityId) ? new float?(_gachaConfig.BallRankupRate[(int)cardRarityId]) : null);
            int? num2 = (MasterData.CardRarity.Exists(cardRarityId - 1) ? new int?((int)MasterData.CardRarity[cardRarityId - 1].BallId) : null);
            if (!num.HasValue)
            {
                Debug.LogWarningFormat("rankup: BallRankupRate for rarity {0} not configured in GachaConfig", cardRarityId);
                return null;
            }
            if (!num2.HasValue)
            {
                Debug.LogWarningFormat("rankup: rarity {0} not defined on MasterCardRarity", cardRarityId - 1);
                return null;
            }
            if (!wkDisp.Balls.Any((WorkData.Result.Common.GachaDisp.BallWork b) => b.BallId == num2.Value && b.Prob != 0))
            {
                Debug.LogFormat("rankup: ballId {0} not found in GachaDispWork", num2.Value);
                return null;
            }
            Debug.Log("rankup: rate " + num.Value);
            if (GachaUtil.Lottery(num.Value, 100f))
            {
                Debug.Log("rankup: shootBallId changed" + num2.Value);
                return MasterData.CardRarity[cardRarityId - 1].BallId;
            }
            return null;
        }
    }

    public enum MODE_DISP
    {
        DEFAULT,
        TOURNAMENT
    }

    public enum RewardType
    {
        None,
        ItemMixed,
        CardOnly
    }

    public const string BUNDLE_PATH = "ws/menu/gacha/ws_menu_gacha";

    public const string BG_MENU_ASSET = "gacha_img_bg_etc";

    public const string BG_RESULT_ASSET = "gacha_img_bg_results_etc";

    private const string GACHA_HELP_URL = "mode/gacha/gacha_top.php?gacha_id={0}";

    public const string DefaultGachaSceneTakesName = "normal";

    private const string _gachaConfigBundleName = "ws/menu/gacha/3d/co";

    private const string _gachaConfigAssetName = "Assets/BundleData/Menu/Gacha/3D/GachaConfig.asset";

    private static GachaConfig _gachaConfig = null;

    /// <summary>
    /// Loads GachaConfig once and caches it; later calls return at once. The bundle is unloaded
    /// right after the asset is taken out of it.
    /// </summary>
    public static IEnumerator LoadConfig()
    {
        if (!(_gachaConfig != null))
        {
            AssetBundles.AssetBundleLoadAssetOperation async = Ws.AsBundleManager.LoadAssetAsync("ws/menu/gacha/3d/co", "Assets/BundleData/Menu/Gacha/3D/GachaConfig.asset", typeof(GachaConfig));
            yield return async;
            _gachaConfig = async.GetAsset<GachaConfig>();
            Ws.AsBundleManager.UnloadAssetBundle("ws/menu/gacha/3d/co");
        }
    }

    /// <summary>
    /// Returns null until LoadConfig has completed.
    /// </summary>
    public static GachaConfig GetConfig()
    {
        return _gachaConfig;
    }

    /// <summary>
    /// The one shared play data that SetupLocalData fills and GetLocalPlayData returns.
    /// </summary>
    private static LocalPlayData _playData = new LocalPlayData();

    public static LocalPlayData GetLocalPlayData()
    {
        return _playData;
    }

    public static IEnumerator SetupLocalData(WorkData.Result.Common.GachaDispWork wkDisp, int[] lotteryIds = null)
    {
        yield return _playData.Setup(wkDisp, lotteryIds);
    }

    /// <summary>
    /// Builds a relative help page path for the given gacha id.
    /// </summary>
    public static string GetHelpUrl(uint gachaId)
    {
        return string.Format("mode/gacha/gacha_top.php?gacha_id={0}", gachaId);
    }

    /// <summary>
    /// Selects the lottery rows of this gacha whose counter equals the next draw count. For
    /// example, LotteryCnt 4 matches rows with counter 5. First-counter rows apply only while
    /// FirstLotteryCnt is 0, and the other rows only after it is nonzero.
    /// </summary>
    public static int[] GetGachaLotteryIds(WorkData.Mode.Gachas.GachaWork work)
    {
        List<int> list = new List<int>();
        foreach (MasterGachaLottery item in MasterData.GachaLottery)
        {
            if (item.GachaId == work.GachaId && item.LotteryCounterValue == work.LotteryCnt + 1)
            {
                if (item.IsFirstCounter && work.FirstLotteryCnt == 0)
                {
                    list.Add(item.Id);
                }
                else if (!item.IsFirstCounter && work.FirstLotteryCnt != 0)
                {
                    list.Add(item.Id);
                }
            }
        }
        return list.ToArray();
    }
}
