/*
 * Shows a timed series of player entries on a panel: substitutions, foul cards or injuries. It can
 * also show a 3D player card placed over a team anchor. The caller sets one of the three lists,
 * plus TargetTeam, DemoLength and ShowCard, before Start runs. Each frame, Update takes the first
 * non-null list in that order and splits DemoLength evenly among its entries, rewriting the texts
 * only when the entry index changes. LateUpdate keeps the card pinned to the anchor through the
 * card scene's camera. The object destroys itself once the match time elapsed since Start passes
 * DemoLength, or once the index runs past the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using match.stats;
using model3d;

namespace match.panel
{
	/// <summary>
	/// 選手交代のパネルのコンポーネント
	/// </summary>
	internal class MatchPanelMemberChangeComponent : MonoBehaviour
	{
		/// <summary>カードプレハブ</summary>
		public GameObject CardPrefab;

		/// <summary>カード3Dシーン</summary>
		public GameObject CardScene;

		/// <summary>カードのZ座標</summary>
		public float CardZ;

		/// <summary>カードのアニメーター</summary>
		public RuntimeAnimatorController CardAnimator;

		/// <summary>自チームカードのアンカー</summary>
		public RectTransform OurTeamCardAnchor;

		/// <summary>相手チームカードのアンカー</summary>
		public RectTransform TheirTeamCardAnchor;

		/// <summary>エンブレム画像</summary>
		public Image Emblem;

		/// <summary>エンブレム周りの情報</summary>
		public GameObject EmblemInfo;

		/// <summary>メンバー交替を表示する場合の情報</summary>
		public GameObject MemberChangeInfo;

		/// <summary>IN選手の番号テキスト</summary>
		public Text InPlayerNumber;

		/// <summary>IN選手の名前テキスト</summary>
		public Text InPlayerName;

		/// <summary>OUT選手の番号テキスト</summary>
		public Text OutPlayerNumber;

		/// <summary>OUT選手の名前テキスト</summary>
		public Text OutPlayerName;

		/// <summary>ファウルカード情報</summary>
		public GameObject FoulInfo;

		/// <summary>反則選手の番号テキスト</summary>
		public Text FoulPlayerNumber;

		/// <summary>反則選手の名前テキスト</summary>
		public Text FoulPlayerName;

		/// <summary>反則テキスト</summary>
		public Text FoulCaused;

		/// <summary>レッドカードカラー</summary>
		public Color RedCardColor;

		/// <summary>イエローカード2カラー</summary>
		public Color YellowCard2Color;

		/// <summary>イエローカードカラー</summary>
		public Color YellowCardColor;

		/// <summary>負傷カラー</summary>
		public Color InjuryColor;

		/// <summary>メンバー交替情報</summary>
		public List<MatchMemberChange> MemberChanges
		{
			get;
			set;
		}

		/// <summary>ファウル情報</summary>
		public List<MatchFoulCard> FoulCards;

		/// <summary>負傷情報</summary>
		public List<MatchInjury> InjuryMembers
		{
			get;
			set;
		}

		/// <summary>ターゲットチーム</summary>
		public defines.TeamTarget TargetTeam
		{
			get;
			set;
		}

		/// <summary>デモ時間</summary>
		public float DemoLength
		{
			get;
			set;
		}

		/// <summary>カード表示</summary>
		public bool ShowCard
		{
			get;
			set;
		}

		/// <summary>
		/// m_scene is set only when Start had to instantiate the scene itself. An existing shared
		/// scene found by lookup is therefore never disposed here.
		/// </summary>
		private void OnDestroy()
		{
			Util.Dispose(ref m_card);
			Util.Dispose(ref m_scene);
		}

		private void Start()
		{
			// The start time comes from the match clock, not frame time; each index calculation
			// and the timeout check in Update measure from it.
			m_startTime = stage.MatchStageMan.PlayingTime;
			// A computed index is never -1, so the first update always fills the emblem and texts.
			m_prevNo = -1;

			// All info groups start hidden; the matching update method turns its own group on.
			if (MemberChangeInfo != null)
			{
				MemberChangeInfo.SetActive(false);
			}

			if (FoulInfo != null)
			{
				FoulInfo.SetActive(false);
			}

			if (EmblemInfo != null)
			{
				EmblemInfo.SetActive(false);
			}

			// Without a card, m_sceneComponent stays null and LateUpdate returns at once.
			if (!ShowCard)
			{
				return;
			}

			m_card = Instantiate(CardPrefab);
			m_cardComponent = m_card.GetComponent<Card3DComponent>();
			if (CardAnimator != null)
			{
				var animator = m_card.GetComponentInChildren<Animator>();
				if (animator != null)
				{
					animator.runtimeAnimatorController = CardAnimator;
				}
			}

			// An existing card scene is reused; CardScene is instantiated only when none is found.
			var scene = FindObjectOfType<Card3DSceneComponent>();
			if (scene == null)
			{
				m_scene = Instantiate(CardScene);
				scene = m_scene.GetComponentInChildren<Card3DSceneComponent>();
				if (scene == null)
				{
					// If the instantiated scene has no scene component, m_sceneComponent stays
					// null, so the card is never positioned and the first fill waits for the next
					// frame's Update.
					return;
				}
			}
			m_sceneComponent = scene;
			// The card is moved onto the scene camera's layer so that camera renders it.
			m_card.SetLayerRecurcively(scene.Camera.gameObject.layer);

			// Calling Update here fills the panel in the same frame the card is created.
			Update();
		}

		private void Update()
		{
			if (MemberChanges != null)
			{
				this.updateMemberChanges();
			}
			else if (FoulCards != null)
			{
				this.updateFoul();
			}
			else if (InjuryMembers != null)
			{
				this.updateInjury();
			}

			// When DemoLength is float.MaxValue, as OffsideReplayPanel sets it, this sum never
			// falls below the clock, so this check never destroys the panel.
			if (m_startTime + DemoLength < stage.MatchStageMan.PlayingTime)
			{
				Destroy(gameObject);
			}
		}

		private void LateUpdate()
		{
			var scene = m_sceneComponent;
			if (scene == null)
			{
				return;
			}

			// Any target other than Our uses the opposing team's anchor.
			if (this.TargetTeam == defines.TeamTarget.Our)
			{
				m_card.transform.AttachTo(this.OurTeamCardAnchor, scene.Camera, this.CardZ);
			}
			else
			{
				m_card.transform.AttachTo(this.TheirTeamCardAnchor, scene.Camera, this.CardZ);
			}
		}

		private void updateMemberChanges()
		{
			float playingTime = stage.MatchStageMan.PlayingTime;
			var changes = this.MemberChanges;
			// Each entry gets DemoLength / Count seconds. For example, DemoLength 6 with 3 entries
			// at 4.5 s elapsed gives 4.5 / 2 = 2.25, so index 2. An empty list divides by zero to
			// infinity, giving index 0, which is not below Count 0, so the panel is destroyed.
			int no = (int)((playingTime - m_startTime) / (DemoLength / changes.Count));
			if (no >= changes.Count)
			{
				Destroy(gameObject);
				return;
			}
			// The emblem, card image and texts are written once per entry, when the index moves
			// on.
			if (no != m_prevNo)
			{
				m_prevNo = no;
				var change = changes[no];
				var matchData = MatchCommon.Common.Data;
				// The emblem and names come from the team chosen by TargetTeam, while the card
				// image uses the change's own Side.
				var teamdata = matchData.TeamsData[(int)(this.TargetTeam.GetSide())];
				var playersData = teamdata.PlayersData;

				this.Emblem.sprite = teamdata.Emblem1;

				if (m_cardComponent == null && m_card != null)
				{
					m_cardComponent = m_card.GetComponent<Card3DComponent>();
				}

				if (m_cardComponent != null)
				{
					m_cardComponent.SetPlayerImage(new PlayerID(change.Side, change.InPlayerNo));
				}

				// InPlayerNo and OutPlayerNo index PlayersData directly, so both must be within
				// that list's range.
				var data = playersData[change.InPlayerNo].CardData;
				this.InPlayerNumber.text = data.UniformNumber.ToString();
				this.InPlayerName.text = data.PlayerName;

				data = playersData[change.OutPlayerNo].CardData;
				this.OutPlayerNumber.text = data.UniformNumber.ToString();
				this.OutPlayerName.text = data.PlayerName;
			}

			// The info groups are re-activated on every frame that the entry is still showing.
			if (this.MemberChangeInfo != null)
			{
				this.MemberChangeInfo.SetActive(true);
			}

			if (this.EmblemInfo != null)
			{
				this.EmblemInfo.SetActive(true);
			}
		}

		/// <summary>
		/// Uses the same timing as the substitution update; the colour of the foul text depends on
		/// the card type.
		/// </summary>
		private void updateFoul()
		{
			float playingTime = stage.MatchStageMan.PlayingTime;
			var foulCards = this.FoulCards;
			int no = (int)((playingTime - m_startTime) / (DemoLength / foulCards.Count));
			if (no >= foulCards.Count)
			{
				Destroy(gameObject);
				return;
			}
			if (no != m_prevNo)
			{
				m_prevNo = no;
				var foulCard = foulCards[no];
				var matchData = MatchCommon.Common.Data;
				var teamdata = matchData.TeamsData[(int)(this.TargetTeam.GetSide())];
				var playersData = teamdata.PlayersData;

				this.Emblem.sprite = teamdata.Emblem1;

				if (m_cardComponent == null && m_card != null)
				{
					m_cardComponent = m_card.GetComponent<Card3DComponent>();
				}

				if (m_cardComponent != null)
				{
					m_cardComponent.SetPlayerImage(foulCard.PlayerID);
				}

				var data = playersData[foulCard.PlayerID.No].CardData;
				this.FoulPlayerNumber.text = data.UniformNumber.ToString();
				this.FoulPlayerName.text = data.PlayerName;

				switch (foulCard.CardType)
				{
					case CSDEF.PLAYER.WARNING.NONE:
					default:
						// NONE and any unlisted warning get a fully transparent colour, which
						// hides the foul text; OffsideReplayPanel relies on this by passing NONE.
						this.FoulCaused.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
						break;
					case CSDEF.PLAYER.WARNING.YELLOW:
						this.FoulCaused.color = this.YellowCardColor;
						break;
					case CSDEF.PLAYER.WARNING.YELLOW2:
						this.FoulCaused.color = this.YellowCard2Color;
						break;
					case CSDEF.PLAYER.WARNING.RED:
						this.FoulCaused.color = this.RedCardColor;
						break;
				}
			}

			if (this.FoulInfo != null)
			{
				this.FoulInfo.SetActive(true);
			}

			if (this.EmblemInfo != null)
			{
				this.EmblemInfo.SetActive(true);
			}
		}

		/// <summary>
		/// Uses the same timing, but reuses the foul text fields, and the colour is always
		/// InjuryColor whatever the injury level.
		/// </summary>
		private void updateInjury()
		{
			float playingTime = stage.MatchStageMan.PlayingTime;
			var injuryMembers = this.InjuryMembers;
			int no = (int)((playingTime - m_startTime) / (DemoLength / injuryMembers.Count));
			if (no >= injuryMembers.Count)
			{
				Destroy(gameObject);
				return;
			}
			if (no != m_prevNo)
			{
				m_prevNo = no;
				var foulCard = injuryMembers[no];
				var matchData = MatchCommon.Common.Data;
				var teamdata = matchData.TeamsData[(int)(this.TargetTeam.GetSide())];
				var playersData = teamdata.PlayersData;

				this.Emblem.sprite = teamdata.Emblem1;

				if (m_cardComponent == null && m_card != null)
				{
					m_cardComponent = m_card.GetComponent<Card3DComponent>();
				}

				if (m_cardComponent != null)
				{
					m_cardComponent.SetPlayerImage(foulCard.PlayerID);
				}

				var data = playersData[foulCard.PlayerID.No].CardData;
				this.FoulPlayerNumber.text = data.UniformNumber.ToString();
				this.FoulPlayerName.text = data.PlayerName;
				this.FoulCaused.color = this.InjuryColor;
			}

			if (this.FoulInfo != null)
			{
				this.FoulInfo.SetActive(true);
			}

			if (this.EmblemInfo != null)
			{
				this.EmblemInfo.SetActive(true);
			}
		}

		/// <summary>
		/// Index of the entry currently on screen; it is compared each frame to skip redundant text
		/// updates.
		/// </summary>
		private int m_prevNo;
		private float m_startTime;
		private GameObject m_card;
		private Card3DComponent m_cardComponent;
		private GameObject m_scene;
		private Card3DSceneComponent m_sceneComponent;
	}
}
