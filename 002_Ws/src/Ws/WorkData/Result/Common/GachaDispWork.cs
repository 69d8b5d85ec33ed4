/*
 * Holds what a gacha presentation needs. The gacha id, chosen ball id, tapped result index,
 * remaining try count and two asset names are read straight from this node's keys. The ball,
 * result and reward lists are child collections. Each collection getter builds its wrapper once
 * with this node as parent and caches it, so repeated reads return the same object. The scalar
 * getters call the base readers on every access.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Common
{
	[Serializable]
	public sealed class GachaDispWork : WorkNode
	{
		public GachaDispWork () : base ()
		{
		}
		
		public GachaDispWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public GachaDispWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		/// <summary>
		/// ガチャID
		/// </summary>
		public uint GachaId {
			get {
				return GetUint("GachaId", 0);
			}
		}
		
		/// <summary>
		/// 選択したボールのボールID
		/// </summary>
		public uint ShootBallId {
			get {
				return GetUint("ShootBallId", 0);
			}
		}
		
		/// <summary>
		/// 奪取演出でタップしたスロットのカード結果INDEX
		/// </summary>
		public uint TargetIndex {
			get {
				return GetUint("TargetIndex", 0);
			}
		}
		
		WorkNodeDic<global::Ws.WorkData.Result.Common.GachaDisp.BallWork> _balls;
		public WorkNodeDic<global::Ws.WorkData.Result.Common.GachaDisp.BallWork> Balls {
			get {
				if (_balls != null) {
					return _balls;
				}
				else {
					// The fully qualified generic argument pins the GachaDisp.BallWork type, and
					// the wrapper is bound to the "Balls" key.
					return _balls = new WorkNodeDic<global::Ws.WorkData.Result.Common.GachaDisp.BallWork>(this, "Balls");
				}
			}
		}
		
		WorkNodeDic<global::Ws.WorkData.Result.Common.GachaDisp.GachaResultWork> _gacharesults;
		public WorkNodeDic<global::Ws.WorkData.Result.Common.GachaDisp.GachaResultWork> GachaResults {
			get {
				if (_gacharesults != null) {
					return _gacharesults;
				}
				else {
					return _gacharesults = new WorkNodeDic<global::Ws.WorkData.Result.Common.GachaDisp.GachaResultWork>(this, "GachaResults");
				}
			}
		}
		
		WorkNodeDic<global::Ws.WorkData.Common.RewardWork> _rewards;
		public WorkNodeDic<global::Ws.WorkData.Common.RewardWork> Rewards {
			get {
				if (_rewards != null) {
					return _rewards;
				}
				else {
					return _rewards = new WorkNodeDic<global::Ws.WorkData.Common.RewardWork>(this, "Rewards");
				}
			}
		}
		
		/// <summary>
		/// 対象のガチャが残り何回できるか
		/// </summary>
		public uint RetryCnt {
			get {
				return GetUint("RetryCnt", 0);
			}
		}
		
		/// <summary>
		/// ガチャ演出で使用するシーン名
		/// </summary>
		public string GachaPlaySceneTakesName {
			get {
				// Null is passed as the default value here, unlike the numeric getters' 0, so
				// callers should be ready for a null scene name.
				return GetStr("GachaPlaySceneTakesName", null);
			}
		}
		
		/// <summary>
		/// ガチャ演出専用の看板テクスチャのファイル名
		/// </summary>
		public string BillboardTex {
			get {
				return GetStr("BillboardTex", null);
			}
		}
	}
}
