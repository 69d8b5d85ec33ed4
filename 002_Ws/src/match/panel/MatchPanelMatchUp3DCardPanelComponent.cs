/*
 * Shows the sense icons under a match-up card. One icon per anchor is created lazily. SetCard
 * fills the icons from the player's senses and mirrors the panel for the opposing side.
 * InvokeSkill plays the skill effect on the icons picked by a bit mask. An icon whose prefab lacks
 * the icon component stays null and is skipped in every loop.
 */
using System;
using UnityEngine;

namespace match.panel
{
	/// <summary>
	/// マッチアップ表示パネルのカード下のパネルコンポーネント
	/// </summary>
	internal class MatchPanelMatchUp3DCardPanelComponent : MonoBehaviour
	{
		// センスアイコン配置用のアンカー
		public RectTransform[] SenseAnchors;

		// センスアイコン生成用のプレハブ
		public GameObject SensePrefab;
		// 生成したアイコンリスト
		private MatchPanelMatchUp3DSenseIconComponent[] m_senseIcons;

		// 表示するカードの持ち主のプレイヤID
		private PlayerID m_playerId;

		// プレイヤーIDによって左右に表示を振り分ける
		[SerializeField]
		private bool Mirror;

		public RectTransform[] ExcludeTransforms;

		/// <summary>
		/// コンポーネントのセットアップ
		/// </summary>
		private void setup()
		{
			// すでにセットアップされているときは行わない
			if (m_senseIcons != null)
				return;

			// Runs once, since a non-null array marks setup as done; slot i belongs to
			// SenseAnchors[i], which is also the bit position InvokeSkill tests.
			m_senseIcons = new MatchPanelMatchUp3DSenseIconComponent[SenseAnchors.Length];
			for (int i = 0; i < SenseAnchors.Length; ++i)
			{
				var anchor = SenseAnchors[i];
				var senseObj = UnityEngine.Object.Instantiate(SensePrefab);
				var senseComp = senseObj.GetComponent<MatchPanelMatchUp3DSenseIconComponent>();

				m_senseIcons[i] = senseComp;

				senseObj.transform.SetParent(anchor, false);
			}
		}
		/// <summary>
		/// カードが出て来たときの設定 
		/// </summary>
		/// <param name="playerId"></param>
		public void SetCard(PlayerID playerId)
		{
			// セットアップ
			setup();

			// プレイヤIDを保存する
			m_playerId = playerId;

			// プレイヤIDとミラーリングの情報を表示位置に反映する
			updateMirror();

			// Opposing-side cards are mirrored; updateMirror negates localPosition.x whenever
			// Mirror is true and leaves it unchanged otherwise.
			if (playerId.Side == global::match.defines.TeamTarget.Our.GetSide())
			{
				Mirror = false;
			}
			else
			{
				Mirror = true;
			}

			updateMirror();

			// センスアイコンの表示を設定する
			var senses = MatchCommon.Common.Data.GetPlayerData(playerId).Senses;
			if (senses == null)
			{
				foreach (var senseComp in m_senseIcons)
				{
					if (senseComp != null)
						senseComp.SetIcon(null);
				}
			}
			else
			{
				// No more senses than anchors are shown, and the leftover icons are cleared; for
				// example, 3 senses with 5 anchors set icons 0 to 2 and blank icons 3 and 4.
				var count = senses.Length;
				if (count > SenseAnchors.Length)
					count = SenseAnchors.Length;

				var i = 0;
				for (; i < count; ++i)
				{
					var sense = MatchCommon.Common.Data.GetSenseData(senses[i]);
					var senseComp = m_senseIcons[i];
					if (senseComp == null)
						continue;

					senseComp.SetIcon(sense.Image1);
				}
				for (; i < m_senseIcons.Length; ++i)
				{
					var senseComp = m_senseIcons[i];
					if (senseComp != null)
						senseComp.SetIcon(null);
				}
			}
		}
		private void updateMirror()
		{
			Vector3 mirroring;
			if (Mirror)
			{
				mirroring = new Vector3(-1, 1, 1);
			}
			else
			{
				mirroring = new Vector3(1, 1, 1);
			}

			var pos = transform.localPosition;
			pos.x *= mirroring.x;
			transform.localPosition = pos;
		}
		public void InvokeSkill(uint senseIndices)
		{
			// セットアップ
			setup();

			// なにもビットが立ってないのならスキップ
			if (senseIndices == 0)
				return;

			// 立っているビットのインデックスからセンスアイコンを更新する
			for (int i = 0; i < m_senseIcons.Length; ++i)
			{
				// Bit i selects icon i, so a mask of 6 plays icons 1 and 2; bits beyond the icon
				// count are never tested.
				if ((senseIndices & (1 << i)) != 0)
				{
					var senseComp = m_senseIcons[i];
					if (senseComp == null)
						continue;

					senseComp.InvokeSkill();
				}
			}
		}
	}
}
