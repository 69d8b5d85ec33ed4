/*
 * Drives one pooled 3D card in the match-up display. Callers Reset it, then fire Animator triggers
 * for entry, skill, loss, pass or exit, while the child Card3DComponent shows the player image and
 * an optional CardPanel shows that player's sense icons. It listens to MatchEventMan from Start to
 * OnDestroy. A skill event records whether any sense took effect, and a later skill excitement
 * event for this card's PlayerID spawns a count-up popup only when that record is set. Disabling
 * the object, or reaching an Animator state with MatchPanelMatchUp3DCardFinished, returns it
 * through PushFreeList.
 */
using System.Collections.Generic;
using model3d;
using UnityEngine;
using match.skill;

namespace match.panel
{
	/// <summary>
	/// マッチアップ表示パネルのカードの３Ｄコンポーネント
	/// </summary>
	internal class MatchPanelMatchUp3DCardComponent : MonoBehaviour
	{
		private Card3DComponent m_card;	// カード

		/// <summary>
		/// Written by onSkillInvoked from the latest skill event of any player and read by
		/// onExcitementPointGet, so the skill event must arrive before the excitement event it
		/// gates.
		/// </summary>
		private bool m_isLastSkillHasEffectiveSenses = false;

		// アニメーション用ハッシュ
		private static readonly int _SkillSomewhereOur = Animator.StringToHash("InvokeSkillLeft");
		private static readonly int _SkillSomewhereTheir = Animator.StringToHash("InvokeSkillRight");
		private static readonly int _EntryOurCard = Animator.StringToHash("EnterLeft");
		private static readonly int _EntryTheirCard = Animator.StringToHash("EnterRight");
		private static readonly int _LoseCard = Animator.StringToHash("Exit");
		private static readonly int _LeaveCard = Animator.StringToHash("Pass");
		/// <summary>
		/// Hashes the same parameter name as _LoseCard, so LoseMatchUp and FinishMatchUp set the
		/// same trigger.
		/// </summary>
		private static readonly int _DestroyCard = Animator.StringToHash("Exit");
		private static readonly int _Skip = Animator.StringToHash("Skip");

		private Animator m_animator;	// アニメーター

		/// <summary>
		/// 角度計算用のアンカー
		/// </summary>
		public RectTransform Anchor2D { get; set; }
		/// <summary>
		/// 解放リスト追加処理型
		/// </summary>
		/// <param name="component"></param>
		public delegate void PushFreeListHandler(MatchPanelMatchUp3DCardComponent component);
		/// <summary>
		/// 解放リスト追加処理
		/// </summary>
		public PushFreeListHandler PushFreeList { get; set; }
		/// <summary>
		/// Player this card shows; onExcitementPointGet ignores points earned by any other player.
		/// </summary>
		public PlayerID PlayerID { get; set; }
		/// <summary>
		/// カードパネル
		/// </summary>
		public MatchPanelMatchUp3DCardPanelComponent CardPanel { get; set; }
		public GameObject ExcitementPointPointPrefab { get; set; }
		/// <summary>
		/// 盛り上がりポイント獲得時の演出の表示位置を指定するアンカー
		/// </summary>
		public RectTransform ExcitementPointPointAnchor2D { get; set; }

		/// <summary>
		/// Removes the handlers added in Start so events stop reaching this card; the manager is
		/// checked for null here, unlike in Start.
		/// </summary>
		private void OnDestroy()
		{
			var man = MatchEventMan.GetInstance();
			if (man != null)
			{
				man.OnMatchUpEffectEnableChanged -= onMatchUpEffectEnableChanged;
				man.OnExcitementPointGet -= onExcitementPointGet;
				man.OnSkillInvoked -= onSkillInvoked;
			}
		}
		private void Start()
		{
			var man = MatchEventMan.GetInstance();
			man.OnMatchUpEffectEnableChanged += onMatchUpEffectEnableChanged;
			man.OnExcitementPointGet += onExcitementPointGet;	// イベントを登録
			man.OnSkillInvoked += onSkillInvoked;	// スキル発動イベントを登録
		}
		private void OnDisable()
		{
			// Deactivation returns the card to the pool, so PushFreeList has to be assigned before
			// the object can be disabled.
			OnDestroyCard();
		}

		private void onMatchUpEffectEnableChanged(bool enable)
		{
			// Unity's overloaded == treats a destroyed component as null, so an event arriving
			// after destruction does nothing.
			if (this == null)
				return;

			if (m_animator != null)
			{
				m_animator.SetBool(_Skip, !enable);
			}
		}

		/// <summary>
		/// Prepares a pooled card for reuse and must run before the other public methods, which use
		/// the m_card and m_animator found here. Clearing every trigger stops one left pending from
		/// the previous use from firing in the next state.
		/// </summary>
		public void Reset(bool enable)
		{
			m_card = this.gameObject.GetComponentInChildren<Card3DComponent>();
			m_animator = this.gameObject.GetComponentInChildren<Animator>();
			m_animator.rootPosition = Vector3.zero;
			m_animator.rootRotation = Quaternion.identity;
			m_animator.enabled = true;

			m_animator.ResetTrigger(_SkillSomewhereOur);
			m_animator.ResetTrigger(_SkillSomewhereTheir);
			m_animator.ResetTrigger(_EntryOurCard);
			m_animator.ResetTrigger(_EntryTheirCard);
			m_animator.ResetTrigger(_LoseCard);
			m_animator.ResetTrigger(_LeaveCard);
			m_animator.ResetTrigger(_DestroyCard);

			m_animator.SetBool(_Skip, !enable);
		}

		/// <summary>
		/// 即座にスキルを発動
		/// </summary>
		/// <param name="playerId"></param>
		/// <param name="skillId"></param>
		public void InvokeSkillDirect(PlayerID playerId, SkillID skillId, List<SenseID> effectiveSenseId)
		{
			// Unlike InvokeSkill, this also enables the Animator and fills in the image and panel,
			// so a skill can be shown without a preceding EntryMatchUp.
			m_animator.enabled = true;

			if (playerId.Side == TeamTargetEx.GetSide(global::match.defines.TeamTarget.Our))
			{
				m_animator.SetTrigger(_SkillSomewhereOur);
			}
			else
			{
				m_animator.SetTrigger(_SkillSomewhereTheir);
			}

			// Any exception while filling the image or panel is discarded, so the trigger already
			// set and the skill start below still run.
			try { setCardImage(playerId); setCardPanel(playerId); } catch { }

			// StartSkill runs only when the card has an effect object, receiving that effect's
			// transform and Anchor2D. A nonzero result goes to the panel as a sense bit mask; for
			// example, 5 lights icons 0 and 2.
			uint listIndex = 0;	// 初期値　リスト不使用
			if (m_card.Effect != null)
			{
				listIndex = MatchSkillMan.StartSkill(playerId, skillId, effectiveSenseId, new Transform[] { m_card.Effect.transform, Anchor2D });
			}
			if (listIndex != 0 && CardPanel != null)
			{
				CardPanel.InvokeSkill(listIndex);
			}
		}

		/// <summary>
		/// スキルを発動
		/// </summary>
		/// <param name="playerId"></param>
		/// <param name="skillId"></param>
		public void InvokeSkill(PlayerID playerId, SkillID skillId, List<SenseID> effectiveSenseId)
		{
			if (playerId.Side == TeamTargetEx.GetSide(global::match.defines.TeamTarget.Our))
			{
				m_animator.SetTrigger(_SkillSomewhereOur);
			}
			else
			{
				m_animator.SetTrigger(_SkillSomewhereTheir);
			}

			uint listIndex = 0;	// 初期値　リスト不使用
			if (m_card.Effect != null)
			{
				listIndex = MatchSkillMan.StartSkill(playerId, skillId, effectiveSenseId, new Transform[] { m_card.Effect.transform, Anchor2D });
			}
			if (listIndex != 0 && CardPanel != null)
			{
				CardPanel.InvokeSkill(listIndex);
			}
		}
		/// <summary>
		/// カードを出場
		/// </summary>
		/// <param name="playerId"></param>
		public void EntryMatchUp(PlayerID playerId)
		{
			m_animator.enabled = true;

			if (playerId.Side == TeamTargetEx.GetSide(global::match.defines.TeamTarget.Our))
			{
				m_animator.SetTrigger(_EntryOurCard);
			}
			else
			{
				m_animator.SetTrigger(_EntryTheirCard);
			}

			try { setCardImage(playerId); setCardPanel(playerId); } catch { }
		}
		/// <summary>
		/// 敗北マッチアップカードの出場
		/// </summary>
		public void LoseMatchUp()
		{
			m_animator.SetTrigger(_LoseCard);
		}
		/// <summary>
		/// 試合終了時のカードの場面アウト
		/// </summary>
		public void LeaveMatchUp()
		{
			m_animator.SetTrigger(_LeaveCard);
		}
		public void FinishMatchUp()
		{
			m_animator.SetTrigger(_DestroyCard);
		}
		public void OnDestroyCard()
		{
			PushFreeList(this);
		}
		private void setCardImage(PlayerID playerId)
		{
			m_card.SetPlayerImage(playerId);
		}
		private void setCardPanel(PlayerID playerId)
		{
			if (this.CardPanel == null)
				return;

			var cardPanel = this.CardPanel;
			cardPanel.SetCard(playerId);
			cardPanel.transform.SetParent(Anchor2D, false);
			cardPanel.gameObject.SetActive(true);

			// The shared binder is retargeted to this player before binding, so name tokens
			// without a side or number in the panel resolve to playerId.
			var valueBinder = MatchPanelMan.ValueBinder;
			valueBinder.ResetAllTarget();
			valueBinder.SetTargetPlayer(playerId);
			valueBinder.BindValue(cardPanel.gameObject);
		}
		private void onExcitementPointGet(PlayerID playerId, int point, int includedAdditionalPercent, CSDEF.MATCH.EP_KIND kind)
		{
			// マッチアップと対象プレイヤが違ったら実行しない
			if (this == null)
			{
				return;
			}
			if (!gameObject.activeSelf)
			{
				return;
			}

			if (ExcitementPointPointPrefab == null)
			{
				return;
			}
			// The popup needs this card's player, a SKILL kind and a last skill event that had at
			// least one effective sense.
			if (PlayerID != playerId)
			{
				return;
			}
			if (kind != CSDEF.MATCH.EP_KIND.SKILL)
			{
				return;
			}
			if (!m_isLastSkillHasEffectiveSenses)
			{
				return;
			}

			// A prefab without MatchPanelCountUpTextComponent cannot show the point, so that
			// instance is destroyed at once.
			GameObject obj = Instantiate(ExcitementPointPointPrefab);

			var countUpComponent = obj.GetComponent<MatchPanelCountUpTextComponent>();
			if (countUpComponent == null)
			{
				UnityEngine.Object.Destroy(obj);
				return;
			}

			countUpComponent.Point = point;

			obj.transform.SetParent(ExcitementPointPointAnchor2D, false);
		}
		void onSkillInvoked(PlayerID playerId, SkillID skillId, List<SenseID> effectiveSenses)
		{
			if (this == null)
			{
				return;
			}

			//  直前のスキルに効いているセンスがあったかどうかを記録しておく
			if (effectiveSenses.Count > 0)
			{
				m_isLastSkillHasEffectiveSenses = true;
			}
			else
			{
				m_isLastSkillHasEffectiveSenses = false;
			}
		}
	}
}
