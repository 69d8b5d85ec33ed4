/*
 * A lazily created singleton holds scratch-card results between scenes. SetResults copies the
 * server's work data into local ScratchResult and Reward objects and remembers the scene to return
 * to. The scratch scene then reads the results by index, and Clear resets everything.
 * GetRewardMessage merges rewards that share a category triple, scales them by Times, and builds
 * the display text.
 */
using static CSDEF;
using System.Collections.Generic;
using System.Linq;
using Ws;

namespace Scratch
{
    public class DataManager
    {
        private List<ScratchResult> _Results = new List<ScratchResult>();
		private string _CallbackScene = string.Empty;

		public static DataManager GetInstance()
        {
            if(_Instance == null)
            {
                _Instance = new DataManager();
            }

            return _Instance;
        }

		public void Clear()
		{
			_Results.Clear();
			_CallbackScene = string.Empty;
		}

		//WSではmasterDataを参照しないので変換
		public void SetResults(WorkData.WorkNodeDic<WorkData.Result.Common.ScratchCardResultWork> workResult, string callbackScene)
        {
            // Results are replaced, not appended.
            _Results.Clear();

            foreach(WorkData.Result.Common.ScratchCardResultWork sResult in workResult)
            {
                var result = new ScratchResult()
                {
                    Id = sResult.ScratchCardId,
                    Times = sResult.Times
                };

                foreach(WorkData.Common.RewardWork reward in sResult.Rewards)
                {
                    result.Rewards.Add( new Reward(){ Cat1 = reward.RewardCat1, Cat2 = reward.RewardCat2, Cat3 = reward.RewardCat3, Value = reward.RewardValue, IsMail = reward.IsMail } );
                }

                _Results.Add(result);
            }

			_CallbackScene = callbackScene;
        }

        public List<ScratchResult> GetResults()
        {
            return _Results;
        }

        public ScratchResult GetResult(int index)
        {
            if(IsExsitResultsIndex(index) == false)
            {
                return null;
            }

            return _Results[index];

        }

		/// <summary>
		/// If no scene was stored, this falls back to "MainHome".
		/// </summary>
		public string GetCallbackScene()
        {
			if(string.IsNullOrEmpty(_CallbackScene) == false)
            {
				return _CallbackScene;
            }

			return "MainHome";
        }

		public bool IsExsitResults()
        {
            if(_Results.Count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The index is checked against the count. With 3 results, index 2 passes and index 3
        /// returns false.
        /// </summary>
        public bool IsExsitResultsIndex(int index)
        {
            if (IsExsitResults() == false)
            {
                return false;
            }

            if(_Results.Count - 1 < index)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false for a card id missing from master data. Otherwise it decides from the
        /// card's reward probability group.
        /// </summary>
        public bool IsHighLightReward(uint id, Reward reward)
        {
            if(MasterData.ScratchCard.GetKeys().Contains( (int)id) == false)
            {
                return false;
            }

            var masterScratch = MasterData.ScratchCard[id];
            return WSCCommon.IsHighLightReward(masterScratch.RewardProbGroupId, reward.Cat1, reward.Cat2, reward.Cat3, reward.Value);
        }

		//渡されたindex時の報酬のトータルのメッセージを返す
		public string GetRewardMessage(int index)
        {
			var result = string.Empty;

			if (IsExsitResultsIndex(index) == false)
			{
				return result;
			}
			// rewards holds new Reward copies, so adding to Value never changes the stored
			// results.
			var rewards = new List<Reward>();

			bool flagSame = false;
            foreach(Reward reward in _Results[index].Rewards)
            {
				flagSame = false;

				if(rewards.Count > 0)
                {
					for(int i = 0; i < rewards.Count; i++)
                    {
						//同一カテゴリの場合
                        if(reward.Cat1 == rewards[i].Cat1
						&& reward.Cat2 == rewards[i].Cat2
						&& reward.Cat3 == rewards[i].Cat3)
                        {
							// For example, with Times 3 and rewards of the same triple worth 10
							// and 5, the merged value is 30 + 15 = 45.
							rewards[i].Value += reward.Value * _Results[index].Times;
							flagSame = true;
							break;
						}
					}
                   
				}

				if(flagSame == false)
                {
					rewards.Add(new Reward(){ Cat1 = reward.Cat1, Cat2 = reward.Cat2, Cat3 = reward.Cat3, Value = reward.Value * _Results[index].Times, IsMail = reward.IsMail});
				}
			}

			var wsCommon = new WSCCommon();
			foreach(Reward reward in rewards)
            {
				// Each merged reward gets one line showing its name and total value.
				result += wsCommon.GetRewardName(reward.Cat1, reward.Cat2, reward.Cat3, reward.Value);
				result += "\n";
			}

			//郵便に送る報酬メッセージ
			//メールに送られる報酬が存在する場合
			if (rewards.Where(r=> r.IsMail == true).Count() > 0)
            {
				result += "\n";
				foreach (Reward reward in rewards.Where(r => r.IsMail == true))
				{
					result += string.Format(TextResources.GetText("TXT_MB__00031"), wsCommon.GetRewardName(reward.Cat1, reward.Cat2, reward.Cat3));
					result += "\n";
				}
			}
			return result;
        }

		//デバッグ用 マスターのスクラッチカードごとに、報酬グループの行を3枠ずつ1回分の結果にする
		public void SetDebugResults()
        {
            _Results.Clear();

            // Each card's reward-probability rows are cut into groups of three, and each group
            // becomes one result whose Times is the group number. For example, 7 rows give results
            // with Times 1, 2 and 3 holding 3, 3 and 1 rewards. IsMail stays false.
            foreach(MasterScratchCard masterScratch in MasterData.ScratchCard)
            {
                var rewardProbs = MasterData.RewardProb.Where(r => r.RewardProbGroupId == masterScratch.RewardProbGroupId).ToList();

                for(int i = 0; i < rewardProbs.Count; i += 3)
                {
                    var result = new ScratchResult()
                    {
                        Id = (uint)masterScratch.Id,
                        Times = (uint)(i / 3 + 1)
                    };

                    foreach(MasterRewardProb rewardProb in rewardProbs.Skip(i).Take(3))
                    {
                        result.Rewards.Add( new Reward(){ Cat1 = (REWARD.CATE)rewardProb.RewardCat1Id, Cat2 = rewardProb.RewardCat2Id, Cat3 = rewardProb.RewardCat3Id, Value = rewardProb.RewardNum } );
                    }

                    _Results.Add(result);
                }
            }

			_CallbackScene = "Vellarex";
        }

		#region シングルトン変数
		//自身の唯一のインスタンスの保持
		private static DataManager _Instance = null;
		#endregion
	}

	/// <summary>
	/// Bundle path and asset names for the scratch scene. ScratchController loads ASSET_BG and
	/// ASSET_BASE from BUNDLE_PATH_BASE.
	/// </summary>
	public class Define
    {
		public static readonly string BUNDLE_PATH_BASE = "ws/menu/scratch/menu_scratch";
		public static readonly string BUNDLE_PATH_SUB = "ws/menu/scratch/menu_scratch_sub";
		public static readonly string ASSET_BASE = "ScratchBaseObj";
		public static readonly string ASSET_BG = "SC_bg_KRS_0003";
	}

	/// <summary>
	/// Id is the scratch card id. Times multiplies every reward value in GetRewardMessage.
	/// </summary>
	public class ScratchResult
    {
		public uint Id;
		public uint Times;
		public List<Reward> Rewards = new List<Reward>();
	}
	/// <summary>
	/// The category triple Cat1, Cat2 and Cat3 identifies the item. Value is its count, and IsMail
	/// marks rewards that are sent by mail.
	/// </summary>
	public class Reward
    {
		public REWARD.CATE Cat1;
		public uint Cat2;
		public uint Cat3;
		public uint Value;
		public bool IsMail;
	}
}
