/*
 * UI pieces for the match scene: the team name and starting names shown while syncing, formation
 * dialogs, and a tutorial skill panel. The SetUp coroutines read MatchDataManager.startInfo,
 * indexed by the side cast to int. Player SetUp hides every name, so it must run before PlayPlayer
 * reveals them. The tutorial panel subscribes to EventManager in SetUp and unsubscribes in
 * OnDestroy, and PlayTutorial waits on the step that the event delivers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MatchScene
{
	/// <summary>同期中に出す陣形: チームの名前</summary>
	public class MatchSceneSyncFormationTeamObj : MonoBehaviour
	{
		[SerializeField]
		private Text _TextTeamName;

		public IEnumerator SetUp(CSDEF.TEAM.SIDE side)
		{
			MatchDataManager.StartInfo.TeamInfo team = MatchDataManager.startInfo.teamInfo[(int)side];
			_TextTeamName.text = team.teamName;
			yield return null;
		}
	}

	/// <summary>同期中に出す陣形: 先発の選手の名前を、ポジションの順に1人ずつ出す</summary>
	public class MatchSceneSyncFormationPlayerObj : MonoBehaviour
	{
		private const float PlayerInterval = 0.1f;

		[SerializeField]
		private Text[] _TextPlayerNames = new Text[0];

		public IEnumerator SetUp(CSDEF.TEAM.SIDE side)
		{
			MatchDataManager.MatchCard[] cards = MatchDataManager.startInfo.teamInfo[(int)side].matchCardList;
			for (int i = 0; i < _TextPlayerNames.Length; i++)
			{
				// Slots beyond the card count get an empty string instead of throwing. For
				// example, with 11 slots and 10 cards, the last slot is blank but still takes its
				// turn in PlayPlayer.
				_TextPlayerNames[i].text = i < cards.Length ? cards[i].nameShort : string.Empty;
				_TextPlayerNames[i].gameObject.SetActive(false);
			}
			yield return null;
		}

		/// <summary>
		/// Reveals one slot every PlayerInterval seconds, so 11 slots take about 1.1 s. Blank slots
		/// are also shown and waited on.
		/// </summary>
		public IEnumerator PlayPlayer()
		{
			foreach (Text text in _TextPlayerNames)
			{
				text.gameObject.SetActive(true);
				yield return new WaitForSeconds(PlayerInterval);
			}
		}
	}

	/// <summary>試合中に開く陣形のダイアログ (開いている間はオプションのボタンが効かない)</summary>
	public class MatchSceneDialogFormationDialogObj : MonoBehaviour
	{
	}

	/// <summary>試合中の陣形の表示. チュートリアルの説明が始まる時はすぐ閉じる</summary>
	public class MatchSceneDialogFormationObj : MonoBehaviour
	{
		public void CloseImmidiate()
		{
			// This destroys the object rather than hiding it, so any held reference to it is
			// invalid afterwards.
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// チュートリアル: EP の説明の後に、スキルの説明 (プレハブの文) を出してタップを待つ
	/// </summary>
	public class MatchSceneTutorialSkillObj : MonoBehaviour
	{
		[SerializeField]
		private CanvasGroup _CanvasGroup;

		/// <summary>
		/// Holds the last step received from the event, and stays at the enum default until the
		/// first event arrives.
		/// </summary>
		private STEP_TUTORIAL _Step;

		public IEnumerator SetUp()
		{
			_CanvasGroup.alpha = 0f;
			EventManager.GetInstance().OnTutorialStepChenged += OnTutorialStepChenged;
			yield return null;
		}

		void OnDestroy()
		{
			EventManager.GetInstance().OnTutorialStepChenged -= OnTutorialStepChenged;
		}

		public IEnumerator PlayTutorial()
		{
			// Polled once per frame, so the panel stays hidden and transparent until the step
			// becomes SKILL.
			yield return new WaitUntil(() => _Step == STEP_TUTORIAL.SKILL);

			USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);
			_CanvasGroup.alpha = 1f;
			// Any press of the primary button anywhere closes the panel; no particular control is
			// required.
			yield return new WaitUntil(() => Input.GetMouseButtonDown(0));

			USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_CLOSE);
			_CanvasGroup.alpha = 0f;
			// Deactivating does not call OnDestroy, so the event handler stays subscribed until
			// the object is actually destroyed.
			gameObject.SetActive(false);
		}

		void OnTutorialStepChenged(STEP_TUTORIAL step)
		{
			_Step = step;
		}
	}
}
