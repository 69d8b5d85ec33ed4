/*
 * The components and config behind the match-up card panel. The config points at the panel prefab,
 * and the panel component removes its cards. Sense icons show a sprite and replay a glow
 * animation, while the goal and 3D card scenes carry a player ID or a camera.
 */
using UnityEngine;
using UnityEngine.UI;

namespace match.panel
{
	/// <summary>マッチアップ (1対1) で出すカードのパネル</summary>
	[CreateAssetMenu(fileName = "new - MatchPanelMatchUp3DConfig", menuName = "Wscs/Match/パネルの設定/マッチアップ3D")]
	internal class MatchPanelMatchUp3DConfig : MatchPanelConfig
	{
		public GameObject Panel;
	}

	/// <summary>マッチアップのパネル: 出ているカードを持つ</summary>
	internal class MatchPanelMatchUp3DComponent : MonoBehaviour
	{
		/// <summary>パネルを隠す時に、出ているカードをすべて片付ける</summary>
		public void ClearCards()
		{
			// Passing true also finds cards on inactive children.
			foreach (MatchPanelMatchUp3DCardComponent card in GetComponentsInChildren<MatchPanelMatchUp3DCardComponent>(true))
			{
				Destroy(card.gameObject);
			}
		}
	}

	/// <summary>カードのセンスのアイコン. スキルで発動すると光る</summary>
	internal class MatchPanelMatchUp3DSenseIconComponent : MonoBehaviour
	{
		[SerializeField]
		private Image _Icon;
		[SerializeField]
		private Animator _Animator;

		public void SetIcon(Sprite sprite)
		{
			_Icon.sprite = sprite;
			_Icon.enabled = sprite != null;
		}

		/// <summary>光る演出 (アイコンのアニメーション) を頭から再生する</summary>
		public void InvokeSkill()
		{
			if (_Animator != null)
			{
				// Normalized time 0 restarts the animation even if it is already playing.
				_Animator.Play(0, -1, 0f);
			}
		}
	}

	/// <summary>ゴール (とオフサイドのリプレイ) のパネル: 表示する選手</summary>
	internal class MatchPanelGoalComponent : MonoBehaviour
	{
		public PlayerID PlayerID;
	}

	/// <summary>カードを3Dで映すシーン: カードを映すカメラ</summary>
	internal class Card3DSceneComponent : MonoBehaviour
	{
		public Camera Camera;
	}
}
