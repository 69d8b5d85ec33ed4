/*
 * Holds the game's master tables behind one Unity singleton. Init replaces the static Manager, a
 * MasterDataManager component added to the singleton's GameObject. Record classes read their
 * columns through Manager.Data, so Init must run before any record property is read. The static
 * readonly accessor fields, one per record type, are created when the class is first used and
 * never replaced. Callers index them to get a record, as WebViewManager does with String[key
 * hash].Value.
 */
using System;
using UnityEngine;


namespace Ws
{
	/// <summary>
	/// マスターデータ
	/// </summary>
    public class MasterData : SingletonMonoBehaviour<MasterData>
    {
        /// <summary>
        /// Awake does nothing beyond the uniqueness check; the MasterDataManager is not created
        /// here but only when Init is called, so loading the scene alone leaves Manager null.
        /// </summary>
        void Awake()
        {
            // 重複チェック、重複がすでにいたら自分が削除
            if(!SetupUniqueComponent())
            {
                return;
            }
        }

        /// <summary>
        /// マスターデータ 本体
        /// </summary>
        public static MasterDataManager Manager { get; private set; }

        /// <summary>
        /// マスターデータ初期化
        /// </summary>
        public static void Init()
        {
            // 現状なんかあっても終了する前提
            if(Manager != null)
            {
                // A second Init call replaces the manager: the old component is destroyed and a
                // fresh one added, so every record property reads from the new instance
                // afterwards. Unity's Destroy on a component takes effect at the end of the frame,
                // so for the rest of that frame the old component still sits on the GameObject
                // next to the new one, though only the new one is reachable through Manager.
                Destroy(Manager);
                // Clearing the reference first means Manager is null, rather than pointing at a
                // component queued for destruction, if MasterData.Instance or AddComponent throws
                // on the next line.
                Manager = null;
            }

            // owner = Singletonが存在
            Manager = MasterData.Instance.gameObject.AddComponent<MasterDataManager>();
        }
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterAchievement> Achievement = new MasterDataAccessor<MasterAchievement>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterBundleVer> BundleVer = new MasterDataAccessor<MasterBundleVer>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCampaign> Campaign = new MasterDataAccessor<MasterCampaign>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCard> Card = new MasterDataAccessor<MasterCard>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCardAIParam> CardAIParam = new MasterDataAccessor<MasterCardAIParam>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCardAppearance> CardAppearance = new MasterDataAccessor<MasterCardAppearance>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCardEpLevel> CardEpLevel = new MasterDataAccessor<MasterCardEpLevel>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCardFilter> CardFilter = new MasterDataAccessor<MasterCardFilter>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCardGroup> CardGroup = new MasterDataAccessor<MasterCardGroup>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCardKnack> CardKnack = new MasterDataAccessor<MasterCardKnack>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCardKnackProb> CardKnackProb = new MasterDataAccessor<MasterCardKnackProb>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCardKnackRank> CardKnackRank = new MasterDataAccessor<MasterCardKnackRank>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCardLevel> CardLevel = new MasterDataAccessor<MasterCardLevel>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCardLimitBreakCost> CardLimitBreakCost = new MasterDataAccessor<MasterCardLimitBreakCost>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCardLottery> CardLottery = new MasterDataAccessor<MasterCardLottery>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCardRarity> CardRarity = new MasterDataAccessor<MasterCardRarity>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCardSpSkill> CardSpSkill = new MasterDataAccessor<MasterCardSpSkill>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCardTeamSkill> CardTeamSkill = new MasterDataAccessor<MasterCardTeamSkill>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCoinStore> CoinStore = new MasterDataAccessor<MasterCoinStore>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCoinStoreItem> CoinStoreItem = new MasterDataAccessor<MasterCoinStoreItem>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterCountry> Country = new MasterDataAccessor<MasterCountry>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterDefaultTeamSetting> DefaultTeamSetting = new MasterDataAccessor<MasterDefaultTeamSetting>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterEmMatch> EmMatch = new MasterDataAccessor<MasterEmMatch>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterEmMission> EmMission = new MasterDataAccessor<MasterEmMission>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterEmblem> Emblem = new MasterDataAccessor<MasterEmblem>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterEmblemPack> EmblemPack = new MasterDataAccessor<MasterEmblemPack>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterEpReward> EpReward = new MasterDataAccessor<MasterEpReward>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterErrorDialog> ErrorDialog = new MasterDataAccessor<MasterErrorDialog>();
		/// <summary>アクセサ</summary>
		public static readonly MasterDataAccessor<MasterFirstExplain> FirstExplain = new MasterDataAccessor<MasterFirstExplain>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterFormation> Formation = new MasterDataAccessor<MasterFormation>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterGacha> Gacha = new MasterDataAccessor<MasterGacha>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterGachaDiscount> GachaDiscount = new MasterDataAccessor<MasterGachaDiscount>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterGachaEffect> GachaEffect = new MasterDataAccessor<MasterGachaEffect>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterGachaLottery> GachaLottery = new MasterDataAccessor<MasterGachaLottery>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterGachaReward> GachaReward = new MasterDataAccessor<MasterGachaReward>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterItemCardExp> ItemCardExp = new MasterDataAccessor<MasterItemCardExp>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterItemRecovery> ItemRecovery = new MasterDataAccessor<MasterItemRecovery>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterItemSkillMaterial> ItemSkillMaterial = new MasterDataAccessor<MasterItemSkillMaterial>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterLoadBundles> LoadBundles = new MasterDataAccessor<MasterLoadBundles>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterLoadMasters> LoadMasters = new MasterDataAccessor<MasterLoadMasters>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterLoginBonus> LoginBonus = new MasterDataAccessor<MasterLoginBonus>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterMatchSetting> MatchSetting = new MasterDataAccessor<MasterMatchSetting>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterMission> Mission = new MasterDataAccessor<MasterMission>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterMissionNorma> MissionNorma = new MasterDataAccessor<MasterMissionNorma>();
		/// <summary>アクセサ</summary>
		public static readonly MasterDataAccessor<MasterNpc> Npc = new MasterDataAccessor<MasterNpc>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterRevForReplay> RevForReplay = new MasterDataAccessor<MasterRevForReplay>();
		/// <summary>アクセサ</summary>
		public static readonly MasterDataAccessor<MasterReward> Reward = new MasterDataAccessor<MasterReward>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterRewardProb> RewardProb = new MasterDataAccessor<MasterRewardProb>();
		/// <summary>アクセサ</summary>
		public static readonly MasterDataAccessor<MasterRgNpc> RgNpc = new MasterDataAccessor<MasterRgNpc>();
		/// <summary>アクセサ</summary>
		public static readonly MasterDataAccessor<MasterRgStage> RgStage = new MasterDataAccessor<MasterRgStage>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterScratchCard> ScratchCard = new MasterDataAccessor<MasterScratchCard>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterSoundChant> SoundChant = new MasterDataAccessor<MasterSoundChant>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterSoundVoice> SoundVoice = new MasterDataAccessor<MasterSoundVoice>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterSoundVoiceAnnouncer> SoundVoiceAnnouncer = new MasterDataAccessor<MasterSoundVoiceAnnouncer>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterSpLeague> SpLeague = new MasterDataAccessor<MasterSpLeague>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterSpLoginBonus> SpLoginBonus = new MasterDataAccessor<MasterSpLoginBonus>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterSpMatch> SpMatch = new MasterDataAccessor<MasterSpMatch>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterSpMatchGroup> SpMatchGroup = new MasterDataAccessor<MasterSpMatchGroup>();
		/// <summary>アクセサ</summary>
		public static readonly MasterDataAccessor<MasterStamp> Stamp = new MasterDataAccessor<MasterStamp>();
		/// <summary>アクセサ</summary>
		public static readonly MasterDataAccessor<MasterStampPack> StampPack = new MasterDataAccessor<MasterStampPack>();
		/// <summary>アクセサ</summary>
		public static readonly MasterDataAccessor<MasterString> String = new MasterDataAccessor<MasterString>();
		/// <summary>アクセサ</summary>
		public static readonly MasterDataAccessor<MasterTips> Tips = new MasterDataAccessor<MasterTips>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterTm> Tm = new MasterDataAccessor<MasterTm>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterTmDaily> TmDaily = new MasterDataAccessor<MasterTmDaily>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterUniform> Uniform = new MasterDataAccessor<MasterUniform>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterUniformColor> UniformColor = new MasterDataAccessor<MasterUniformColor>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterUserLevel> UserLevel = new MasterDataAccessor<MasterUserLevel>();
		/// <summary>アクセサ</summary>
		public static readonly MasterDataAccessor<MasterVsChallenge> VsChallenge = new MasterDataAccessor<MasterVsChallenge>();
        /// <summary>アクセサ</summary>
        public static readonly MasterDataAccessor<MasterVsStadiumRankLv> VsStadiumRankLv = new MasterDataAccessor<MasterVsStadiumRankLv>();
		/// <summary>アクセサ</summary>
		public static readonly MasterDataAccessor<PreMasterBundleVer> PreBundleVer = new MasterDataAccessor<PreMasterBundleVer>();
		/// <summary>アクセサ</summary>
		public static readonly MasterDataAccessor<PreMasterErrorDialog> PreErrorDialog = new MasterDataAccessor<PreMasterErrorDialog>();
		/// <summary>アクセサ</summary>
		public static readonly MasterDataAccessor<PreMasterString> PreString = new MasterDataAccessor<PreMasterString>();

    }
}
