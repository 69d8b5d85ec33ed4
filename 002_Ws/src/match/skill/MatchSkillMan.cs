using System.Collections.Generic;
using CSMatchEvent;
using UnityEngine;
using match.effect;

namespace match.skill
{
	/// <summary>チームスキルの発生源が持つ特殊能力カテゴリー拡張メソッド実装クラス</summary>
	static class SkillCategoryEx
	{
		/// <summary>スキルエフェクト用のカテゴリに変換(個人スキルとチームスキルを兼ねる)</summary>
		/// <param name="category">スキルカテゴリ</param>
		/// <returns>エフェクト用カテゴリ</returns>
		public static MatchSkillEffectCategory GetSkillEffectCategory(this CSDEF.SPSKILL.CATEGORY category)
		{
			switch (category)
			{
				/* シュート関連 */
				case (CSDEF.SPSKILL.CATEGORY.SHOOT_MIDDLE):				//『中へシュート』
				case (CSDEF.SPSKILL.CATEGORY.SHOOT_POWER):				//『パワーショット』
				case (CSDEF.SPSKILL.CATEGORY.SHOOT_POWER2):				//『パワーショット２』
				case (CSDEF.SPSKILL.CATEGORY.SHOOT_TECHNIQUE):			//『テクニックショット』
				case (CSDEF.SPSKILL.CATEGORY.SHOOT_TRICK):				//『トリックショット』
				case (CSDEF.SPSKILL.CATEGORY.SHOOT_STRIKER):			//『シュートストライカー』
				case (CSDEF.SPSKILL.CATEGORY.SHOOT_VOLLEY):				//『ボレーショット』
				case (CSDEF.SPSKILL.CATEGORY.SHOOT_HEAD):				//『ヘディングショット』
				/* パス関連 */
				case (CSDEF.SPSKILL.CATEGORY.PASS_THROUGH):				//『スルーパス』
				case (CSDEF.SPSKILL.CATEGORY.PASS_FLY_THROUGH):			//『フライスルーパス』
				case (CSDEF.SPSKILL.CATEGORY.PASS_FEED):				//『フィードパス』
				case (CSDEF.SPSKILL.CATEGORY.PASS_FEED_THROUGH):		//『フィードスルーパス』
				case (CSDEF.SPSKILL.CATEGORY.PASS_CROSS):				//『クロス』
				case (CSDEF.SPSKILL.CATEGORY.PASS_ASSIST):				//『アシストクロス』
				/* PK戦キッカー関連 */
				case (CSDEF.SPSKILL.CATEGORY.PK_MEISTER_TEC):			//『PKマイスター(テクニック)』
				case (CSDEF.SPSKILL.CATEGORY.PK_MEISTER_POW):			//『PKマイスター(パワー)』
					return MatchSkillEffectCategory.Kick;

				/* ドリブル関連 */
				case (CSDEF.SPSKILL.CATEGORY.DRIBBLE_TEC):				//『テクニック』
				case (CSDEF.SPSKILL.CATEGORY.DRIBBLE_SPD):				//『ドリブルスピード』
				case (CSDEF.SPSKILL.CATEGORY.DRIBBLE_TECSPD):			//『ドリブルテク＆スピ』
					return MatchSkillEffectCategory.Dribble;

				/* 走り関連 */
				case (CSDEF.SPSKILL.CATEGORY.OFFENCE_DECOY_RUN):		//『囮走り』
				case (CSDEF.SPSKILL.CATEGORY.DEFENSE_CHASE):			//『追いかけ走り』
				case (CSDEF.SPSKILL.CATEGORY.DEFENSE_TACKLE):			//『タックル』
					return MatchSkillEffectCategory.OtherRun;

				/* 守備・ゴールキーパー関連 */
				case (CSDEF.SPSKILL.CATEGORY.DEFENSE_AIRPLAY):			//『空中戦』
				case (CSDEF.SPSKILL.CATEGORY.DEFENSE_DELAY):			//『遅延』
				case (CSDEF.SPSKILL.CATEGORY.DEFENSE_PASSCUT):			//『パスカット』
				case (CSDEF.SPSKILL.CATEGORY.DEFENSE_SHOOTBLOCK):		//『シュートブロック』
				case (CSDEF.SPSKILL.CATEGORY.SAVE_SHOOT):				//『キックキャッチ』
				case (CSDEF.SPSKILL.CATEGORY.SAVE_1VS1):				//『１対１』
				case (CSDEF.SPSKILL.CATEGORY.SAVE_TOBIDASHI):			//『飛び出し』
				/* PK戦ゴールキーパー関連 */
				case (CSDEF.SPSKILL.CATEGORY.PK_SAVER):					//『PKセーバー』
					return MatchSkillEffectCategory.Other;

				case (CSDEF.SPSKILL.CATEGORY.NONE):						//特に何のカテゴリでもない…
				default:
					return MatchSkillEffectCategory.Other;
			}
		}
	}

	/// <summary>スキル再生クラス</summary>
	class MatchSkillMan : System.IDisposable
	{
		private class SkillRequest
		{
			public float StartTime;
			public PlayerID PlayerID;
			public SkillID SkillID;
			public uint SenseIndices;
			public Transform[] Parents;
		}

		private class EffectRequest
		{
			public SkillRequest SkillRequest;
			public float StartTime;
			public MatchSkillEffectItem Effect;
		}

		private struct Effect
		{
			public PlayerID PlayerID;
			public GameObject GameObject;
			public List<IUpdatable> Ctrls;
		}

		/// <summary>スキルリクエストの最大件数</summary>
		private const int MaxSkillRequestCount = 8;
		/// <summary>発生中のエフェクトの最大件数</summary>
		private const int MaxActiveEffectCount = 32;

		private List<SkillRequest> m_skillRequests;
		private List<EffectRequest> m_effectRequests;
		private List<Effect>[] m_effects;
		private int m_effectsFF;
		private float m_currentTime;
		private static MatchSkillMan g_instance;

		private MatchSkillEffectConfig m_lastSkillConfig;
		private List<Transform> m_lastSkillParents;
		private bool m_effectEnable;

		/// <summary>コンストラクタ</summary>
		private MatchSkillMan()
		{
			m_skillRequests = new List<SkillRequest>();
			m_skillRequests.Capacity = MaxSkillRequestCount;
			m_effectRequests = new List<EffectRequest>();
			m_effectRequests.Capacity = MaxActiveEffectCount;
			m_effects = new List<Effect>[] { new List<Effect>(), new List<Effect>() };
			m_effectsFF = 0;

			m_effectEnable = true;

			var mem = MatchEventMan.GetInstance();
			mem.OnSkipStateChanged += this.onSkipStateChanged;
		}

		/// <summary>インスタンスを取得</summary>
		/// <returns>インスタンス</returns>
		private static MatchSkillMan getInstance()
		{
			return (g_instance);
		}

		/// <summary>全ての参照を削除し、リソースを解放する。</summary>
		public void Dispose()
		{
			var mem = MatchEventMan.GetInstance();
			if (mem != null)
			{
				mem.OnSkipStateChanged -= this.onSkipStateChanged;
			}
		}

		/// <summary>終了処理。</summary>
		public void Quit()
		{
			Util.Dispose(ref g_instance);
		}

		/// <summary>初期化。</summary>
		/// <returns>試合スキル再生クラスのインスタンス</returns>
		public static MatchSkillMan Init()
		{
			var inst = new MatchSkillMan();
			g_instance = inst;

			return (inst);
		}
		
		private void onSkipStateChanged(bool enable)
		{
			m_effectEnable = !enable;
		}
		
		/// <summary>スキル再生開始時の有効性を調べ、その結果である有効性インデックスを単純なビットフラグで返す</summary>
		/// <param name="playerId">スキル使用選手のプレイヤーID</param>
		/// <param name="skillId">再生するスキルのID</param>
		/// <param name="effectiveSenses">発動した感覚IDの一覧</param>
		/// <returns>発動した感覚の、選手の感覚配列における位置を各ビットで表したフラグ値</returns>
		private uint getSkillEffectiveSenseIndices(PlayerID playerId, SkillID skillId, List<SenseID> effectiveSenses)
		{
			var matchData = MatchCommon.Common.Data;
			var skillData = matchData.GetSkillData(skillId);
			var skillSenseIds = matchData.GetPlayerData(playerId).Senses;

			var effectiveSenseIndices = 0u;
			foreach (var effectiveSense in effectiveSenses)
			{
				for (var i = 0; i < skillSenseIds.Length; ++i)
				{
					if (skillSenseIds[i] == effectiveSense)
					{
						effectiveSenseIndices |= (1u << i);
						break;
					}
				}
			}

			return effectiveSenseIndices;
		}

		/// <summary>スキルの再生を開始する</summary>
		/// <param name="playerId">スキル使用選手のプレイヤーID</param>
		/// <param name="skillId">再生するスキルのID</param>
		/// <param name="effectiveSenses">発動した感覚IDの一覧</param>
		/// <param name="parents">スキル使用選手を親とするGameObjectのTransform配列。</param>
		/// <returns>発動した感覚の、選手の感覚配列における位置を各ビットで表したフラグ値</returns>
		public static uint StartSkill(PlayerID playerId, SkillID skillId, List<SenseID> effectiveSenses, Transform[] parents = null)
		{
			return (MatchSkillMan.getInstance().startSkill(playerId, skillId, effectiveSenses, parents));
		}

		private uint startSkill(PlayerID playerId, SkillID skillId, List<SenseID> effectiveSenses, Transform[] parents)
		{
			var skillRequests = m_skillRequests;
			if (skillRequests.Count + 1 > MaxSkillRequestCount)
			{
				skillRequests.RemoveAt(0);
			}

			var senseIndices = this.getSkillEffectiveSenseIndices(playerId, skillId, effectiveSenses);

			skillRequests.Add(
				new SkillRequest
				{
					StartTime = m_currentTime,
					PlayerID = playerId,
					SkillID = skillId,
					SenseIndices = senseIndices,
					Parents = parents
				}
			);

			return (senseIndices);
		}

		/// <summary>スキルの再生を終了する</summary>
		/// <param name="playerId">プレイヤーID</param>
		public static void EndSkill(PlayerID playerId)
		{
			MatchSkillMan.getInstance().endSkill(playerId);
		}

		private void endSkill(PlayerID playerId)
		{
			// スキル／エフェクトのリクエストの削除。

			var skillRequests = m_skillRequests;
			for (var i = 0; i < skillRequests.Count; )
			{
				if (skillRequests[i].PlayerID != playerId) {
					++i;
					continue;
				}
				skillRequests.RemoveAt(i);
			}

			var effectRequests = m_effectRequests;
			for (var i = 0; i < effectRequests.Count; )
			{
				if (effectRequests[i].SkillRequest.PlayerID != playerId) {
					++i;
					continue;
				}
				effectRequests.RemoveAt(i);
			}

			// 再生中のエフェクトの削除。

			foreach (var effectsInPlay in m_effects)
			{
				for (var i = 0; i < effectsInPlay.Count; )
				{
					if (effectsInPlay[i].PlayerID != playerId) {
						++i;
						continue;
					}

					MatchEffectMan.DeleteEffect(effectsInPlay[i].GameObject);
					effectsInPlay.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// 全てのスキルを終了する
		/// </summary>
		public static void EndAllSkills()
		{
			MatchSkillMan.getInstance().endAllSkills();
		}

		/// <summary>
		/// 全てのスキルを終了する
		/// </summary>
		private void endAllSkills()
		{
			// スキル／エフェクトのリクエストの削除。
			m_skillRequests.Clear();
			m_effectRequests.Clear();

			// 再生中のエフェクトの削除。
			foreach (var effectsInPlay in m_effects)
			{
				for (var i = 0; i < effectsInPlay.Count; ++i)
				{
					MatchEffectMan.DeleteEffect(effectsInPlay[i].GameObject);
				}
				effectsInPlay.Clear();
			}
		}
		/// <summary>スキル再生対象を取得</summary>
		/// <returns>スキル再生対象のTransform。</returns>
		public static Transform GetLastSkillTarget()
		{
			return (MatchSkillMan.getInstance().getSkillTarget());
		}

		private Transform getSkillTarget()
		{
			var parents = m_lastSkillParents;
			if (parents == null) { return null; }
			if (parents.Count <= 0) { return null; }

			return (parents[0]);
		}

		/// <summary>最後のスキル再生設定を取得</summary>
		/// <returns>スキルの再生設定</returns>
		public static MatchSkillEffectConfig GetLastSkillEffectConfig()
		{
			return (MatchSkillMan.getInstance().getLastSkillEffectConfig());
		}

		private MatchSkillEffectConfig getLastSkillEffectConfig()
		{
			return (m_lastSkillConfig);
		}

		/// <summary>デルタ時間分の更新処理を実行する</summary>
		/// <param name="deltaTime">デルタ時間（フレーム間の時間）</param>
		public void UpdateDelta(float deltaTime)
		{
			float prevTime = m_currentTime;
			float nextTime = prevTime + deltaTime;
			m_currentTime = nextTime;

			// 再生中のエフェクトの更新。
			List<Effect> aliveEffects = m_effects[m_effectsFF ^ 1];

			aliveEffects.Clear();
			foreach (Effect effectInPlay in m_effects[m_effectsFF])
			{
				List<IUpdatable> ctrls = effectInPlay.Ctrls;

				bool alive = true;
				if (ctrls != null) {
					foreach (IUpdatable ctrl in ctrls) {
						if (ctrl == null) continue;
						alive &= ctrl.UpdateDelta(deltaTime);
					}
				}
				if (!alive) {
					MatchEffectMan.DeleteEffect(effectInPlay.GameObject);
				}
				else {
					aliveEffects.Add(effectInPlay);
				}
			}
			m_effects[m_effectsFF].Clear();
			m_effectsFF ^= 1;

			// スキルの再生。
			List<SkillRequest> skillRequests = m_skillRequests;
			while (skillRequests.Count > 0) {
				var skillRequest = skillRequests[0];
				if (nextTime < skillRequest.StartTime) {
					break;
				}
				requestSkillEffect(skillRequest);
				skillRequests.RemoveAt(0);
			}

			List<EffectRequest> effectRequests = m_effectRequests;
			for (int i = 0; i < effectRequests.Count; ) {
				var effectRequest = effectRequests[i];
				if (nextTime < effectRequest.StartTime) {
					i++;
					continue;
				}
				if (m_effectEnable) {
					createSkillEffect(nextTime, effectRequest);
				}
				effectRequests.RemoveAt(i);
			}
		}

		private void requestSkillEffect(SkillRequest request)
		{
			var skillEffectID = new MatchSkillEffectID(request.SkillID, request.PlayerID, request.SenseIndices);
			var skillEffect = MatchCommon.Common.SkillEffectDB[skillEffectID.ID];
			// スキルに対応するスキルエフェクトが無い。
			if (skillEffect == null) {
				return;
			}

			// スキルエフェクトの設定を変数に格納
			m_lastSkillConfig = skillEffect;

			// 発動中のエフェクトの数が限界に達したら古いリクエストを削除
			List<EffectRequest> effectRequests = m_effectRequests;
			if (effectRequests.Count + skillEffect.Effects.Length > MaxActiveEffectCount) {
				effectRequests.RemoveRange(0, effectRequests.Count + skillEffect.Effects.Length - MaxActiveEffectCount);
			}

			// スキルエフェクトをリクエストに登録
			foreach (var effect in skillEffect.Effects) {
				if (effect.TargetTeam == SkillEffectTargetTeam.Our) {
					if (request.PlayerID.Side != match.defines.TeamTarget.Our.GetSide()) {
						continue;
					}
				}
				else if (effect.TargetTeam == SkillEffectTargetTeam.Their) {
					if (request.PlayerID.Side != match.defines.TeamTarget.Their.GetSide()) {
						continue;
					}
				}
				effectRequests.Add(
					new EffectRequest
					{
						SkillRequest = request,
						StartTime = request.StartTime + effect.StartTime,
						Effect = effect,
					}
				);
			}
		}

		private void createSkillEffect(float nextTime, EffectRequest request)
		{
			// エフェクトを生成
			var skillRequest = request.SkillRequest;
			var targets = getTargets(request.Effect.Target, skillRequest.PlayerID, skillRequest.Parents);

			// スキルエフェクトの選手を変数に格納
			m_lastSkillParents = targets;

			// 対象数を上限までに制限
			if (targets.Count > MaxActiveEffectCount) {
				targets.RemoveRange(MaxActiveEffectCount, targets.Count - MaxActiveEffectCount);
			}

			// 発動中のエフェクトの数が限界に達したら古いものを削除
			List<Effect> effects = m_effects[m_effectsFF];
			while (effects.Count + targets.Count >= MaxActiveEffectCount) {
				MatchEffectMan.DeleteEffect(effects[0].GameObject);
				effects.RemoveAt(0);
			}

			foreach (var target in targets) {
				if (target == null) {
					continue;
				}

				var effect = MatchEffectMan.CreateEffect(request.Effect.Effect);
				if (effect == null) {
					continue;
				}

				effect.SetLayerRecurcively(target.gameObject.layer);
				effect.transform.SetParent(target, false);

				// エフェクトの制御構造体を全て取得する。
				List<IUpdatable> ctrls = new List<IUpdatable>();
				MonoBehaviour[] items = effect.GetComponents<MonoBehaviour>();
				bool alive = true;
				foreach (var item in items) {
					IUpdatable ctrl = item as IUpdatable;
					if (ctrl == null) {
						continue;
					}

					alive &= ctrl.UpdateDelta(nextTime - request.StartTime);

					if (alive) {
						ctrls.Add(ctrl);
					}
				}

				match.sound.MatchSoundMan.PlaySE(request.Effect.SE, false);

				// スキル名エフェクトに発動スキルをセット
				var skillNameCtrls = effect.GetComponents<match.effect.MatchEffectSkillNameComponent>();
				foreach (var skillNameCtrl in skillNameCtrls) {
					skillNameCtrl.SetSkill(skillRequest.SkillID);
				}

				// スキルカットインエフェクトに発動スキルと選手IDをセット
				var skillCutInCtrls = effect.GetComponents<match.effect.MatchEffectSkillCutInComponent>();
				foreach (var skillCutInCtrl in skillCutInCtrls) {
					skillCutInCtrl.SetSkill(skillRequest.SkillID, skillRequest.PlayerID);
				}

				// 制御部品が終了を返したエフェクトは削除。
				if (!alive) {
					MatchEffectMan.DeleteEffect(effect);
					continue;
				}

				// 発動中のエフェクトの情報を登録
				effects.Add(new Effect{
					PlayerID = skillRequest.PlayerID,
					GameObject = effect,
					Ctrls = ctrls
				});
			}
		}

		private List<Transform> getTargets(MatchSkillEffectTarget target, PlayerID id, Transform[] parents)
		{
			List<Transform> targets = new List<Transform>();
			switch (target) {
				default:
				case (MatchSkillEffectTarget.SkillPlayer):
				case (MatchSkillEffectTarget.SkillTargetPlayer):
					targets.Add(MatchCommon.Common.Stats.FindNamedObject(Util.PlayerName(id)));
					break;

				case (MatchSkillEffectTarget.Parent1):
				case (MatchSkillEffectTarget.Parent2):
				case (MatchSkillEffectTarget.Parent3):
				case (MatchSkillEffectTarget.Parent4):
					var idx = (int)target - 3;
					if (parents != null && parents.Length > idx) {
						targets.Add(parents[idx]);
					}
					break;
			}
			return (targets);
		}

		[System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
		private static void ERROR(string format, params object[] args) 
		{
#if MATCH_ENABLE_LOG
			Debug.LogErrorFormat(format, args);
#endif
		}
	}
}
