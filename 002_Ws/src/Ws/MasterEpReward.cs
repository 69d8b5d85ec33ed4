/*
 * Exposes one MasterEpReward row that holds a group id, a probability group id, a campaign id and
 * ten numbered slots. Each slot is a norma EP value, a reward probability and a reward box
 * category id. The three Get methods gather the ten values of one kind into an ordered read-only
 * list, built on first call and cached per instance. Index i of each list comes from slot i + 1,
 * so the three lists line up by index and can be read together slot by slot.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Ws {
    [System.Serializable]
    public class MasterEpReward : MasterBase {

        #region Properties

        // 数値

        /// <summary>EP報酬グループID</summary>
        public uint EpRewardGroupId {
            // EpRewardGroupId, RewardProbGroupId and CampaignId are single unsigned columns read
            // on every access, and they are not part of any slot list.
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ep_reward_group_id", 0);}
        }

        /// <summary>報酬確率グループID</summary>
        public uint RewardProbGroupId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_group_id", 0);}
        }

        /// <summary>キャンペーンID</summary>
        public uint CampaignId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "campaign_id", 0);}
        }

        /// <summary>配布ノルマEP</summary>
        public uint NormaEp1 {
            // Slot 1 starts here with norma_ep_1, reward_prob_col_1 and ep_reward_box_cat_1_id.
            // Slots 2 to 10 repeat the same three columns with the next number, and each one needs
            // a matching entry in its Get list.
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "norma_ep_1", 0);}
        }

        /// <summary>配布報酬確率</summary>
        public uint RewardProbCol1 {
            // Probability values are returned as stored. This class neither sums them across slots
            // nor scales them.
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_col_1", 0);}
        }

        /// <summary>獲得報酬カテゴリ1</summary>
        public uint EpRewardBoxCat1Id {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ep_reward_box_cat_1_id", 0);}
        }

        /// <summary>配布ノルマEP</summary>
        public uint NormaEp2 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "norma_ep_2", 0);}
        }

        /// <summary>配布報酬確率</summary>
        public uint RewardProbCol2 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_col_2", 0);}
        }

        /// <summary>獲得報酬カテゴリ2</summary>
        public uint EpRewardBoxCat2Id {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ep_reward_box_cat_2_id", 0);}
        }

        /// <summary>配布ノルマEP</summary>
        public uint NormaEp3 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "norma_ep_3", 0);}
        }

        /// <summary>配布報酬確率</summary>
        public uint RewardProbCol3 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_col_3", 0);}
        }

        /// <summary>獲得報酬カテゴリ3</summary>
        public uint EpRewardBoxCat3Id {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ep_reward_box_cat_3_id", 0);}
        }

        /// <summary>配布ノルマEP</summary>
        public uint NormaEp4 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "norma_ep_4", 0);}
        }

        /// <summary>配布報酬確率</summary>
        public uint RewardProbCol4 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_col_4", 0);}
        }

        /// <summary>獲得報酬カテゴリ4</summary>
        public uint EpRewardBoxCat4Id {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ep_reward_box_cat_4_id", 0);}
        }

        /// <summary>配布ノルマEP</summary>
        public uint NormaEp5 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "norma_ep_5", 0);}
        }

        /// <summary>配布報酬確率</summary>
        public uint RewardProbCol5 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_col_5", 0);}
        }

        /// <summary>獲得報酬カテゴリ5</summary>
        public uint EpRewardBoxCat5Id {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ep_reward_box_cat_5_id", 0);}
        }

        /// <summary>配布ノルマEP</summary>
        public uint NormaEp6 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "norma_ep_6", 0);}
        }

        /// <summary>配布報酬確率</summary>
        public uint RewardProbCol6 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_col_6", 0);}
        }

        /// <summary>獲得報酬カテゴリ6</summary>
        public uint EpRewardBoxCat6Id {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ep_reward_box_cat_6_id", 0);}
        }

        /// <summary>配布ノルマEP</summary>
        public uint NormaEp7 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "norma_ep_7", 0);}
        }

        /// <summary>配布報酬確率</summary>
        public uint RewardProbCol7 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_col_7", 0);}
        }

        /// <summary>獲得報酬カテゴリ7</summary>
        public uint EpRewardBoxCat7Id {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ep_reward_box_cat_7_id", 0);}
        }

        /// <summary>配布ノルマEP</summary>
        public uint NormaEp8 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "norma_ep_8", 0);}
        }

        /// <summary>配布報酬確率</summary>
        public uint RewardProbCol8 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_col_8", 0);}
        }

        /// <summary>獲得報酬カテゴリ8</summary>
        public uint EpRewardBoxCat8Id {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ep_reward_box_cat_8_id", 0);}
        }

        /// <summary>配布ノルマEP</summary>
        public uint NormaEp9 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "norma_ep_9", 0);}
        }

        /// <summary>配布報酬確率</summary>
        public uint RewardProbCol9 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_col_9", 0);}
        }

        /// <summary>獲得報酬カテゴリ9</summary>
        public uint EpRewardBoxCat9Id {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ep_reward_box_cat_9_id", 0);}
        }

        /// <summary>配布ノルマEP</summary>
        public uint NormaEp10 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "norma_ep_10", 0);}
        }

        /// <summary>配布報酬確率</summary>
        public uint RewardProbCol10 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_col_10", 0);}
        }

        /// <summary>獲得報酬カテゴリ10</summary>
        public uint EpRewardBoxCat10Id {
            // Slot 10 is the last one read. Each list is fixed at ten entries, so an eleventh slot
            // would need new properties and a new entry in each list.
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ep_reward_box_cat_10_id", 0);}
        }

        #endregion

        #region Methods

        /// <summary>
        /// 配布ノルマEPのListを返す
        /// </summary>
        /// <returns>配布ノルマEPのList</returns>
        public ReadOnlyCollection<uint> GetNormaEps() {
            // Returns the cached list when one exists, so the values read at the first call are
            // kept for the life of the instance.
            if (this._GetNormaEps != null) {
                return this._GetNormaEps;
            }
            // Lists ten entries in slot order. Values read as 0 are kept rather than removed, so
            // the length is always ten and indices never shift.
            var list = new List<uint> {
                NormaEp1,
                NormaEp2,
                NormaEp3,
                NormaEp4,
                NormaEp5,
                NormaEp6,
                NormaEp7,
                NormaEp8,
                NormaEp9,
                NormaEp10,
            };
            // Caches the read-only wrapper and returns it. The inner list is local, so callers
            // cannot change the cached values.
            return this._GetNormaEps = new ReadOnlyCollection<uint>(list);
        }

        /// <summary>
        /// 配布報酬確率のListを返す
        /// </summary>
        /// <returns>配布報酬確率のList</returns>
        public ReadOnlyCollection<uint> GetRewardProbCols() {
            // Same cache check as GetNormaEps, against this method's own field.
            if (this._GetRewardProbCols != null) {
                return this._GetRewardProbCols;
            }
            // Kept in slot order. For example, index 2 holds RewardProbCol3 and pairs with index 2
            // of GetNormaEps (NormaEp3) and of GetEpRewardBoxCats (EpRewardBoxCat3Id).
            var list = new List<uint> {
                RewardProbCol1,
                RewardProbCol2,
                RewardProbCol3,
                RewardProbCol4,
                RewardProbCol5,
                RewardProbCol6,
                RewardProbCol7,
                RewardProbCol8,
                RewardProbCol9,
                RewardProbCol10,
            };
            return this._GetRewardProbCols = new ReadOnlyCollection<uint>(list);
        }

        /// <summary>
        /// 獲得報酬カテゴリのListを返す
        /// </summary>
        /// <returns>獲得報酬カテゴリのList</returns>
        public ReadOnlyCollection<uint> GetEpRewardBoxCats() {
            // Same cache check, using _GetEpRewardBoxCats.
            if (this._GetEpRewardBoxCats != null) {
                return this._GetEpRewardBoxCats;
            }
            // Category ids are listed as plain uint values in slot order. Nothing here maps them
            // to a category type.
            var list = new List<uint> {
                EpRewardBoxCat1Id,
                EpRewardBoxCat2Id,
                EpRewardBoxCat3Id,
                EpRewardBoxCat4Id,
                EpRewardBoxCat5Id,
                EpRewardBoxCat6Id,
                EpRewardBoxCat7Id,
                EpRewardBoxCat8Id,
                EpRewardBoxCat9Id,
                EpRewardBoxCat10Id,
            };
            return this._GetEpRewardBoxCats = new ReadOnlyCollection<uint>(list);
        }

        /// <summary>
        /// Sets MsName to the table name used by all 33 property lookups.
        /// </summary>
        public MasterEpReward() {
            this.MsName = "MasterEpReward";
        }

        /// <summary>
        /// Cache for GetNormaEps; null until its first call.
        /// </summary>
        private ReadOnlyCollection<uint> _GetNormaEps;
        /// <summary>
        /// Cache for GetRewardProbCols; null until its first call.
        /// </summary>
        private ReadOnlyCollection<uint> _GetRewardProbCols;
        /// <summary>
        /// Cache for GetEpRewardBoxCats; null until its first call.
        /// </summary>
        private ReadOnlyCollection<uint> _GetEpRewardBoxCats;
        #endregion
    }
}
