/*
 * Runs the pre-match sync screen. Init sets up the bottom area, which shows either the loading
 * tween or the friend-match timer. It then either shows tips and hides both formations, or builds
 * both formation panels at once, sizes the snap pages and hides the panels. PlayScene runs the
 * countdown beside SetUpMatch, which loads 3D, stamp chat and the formation reveal together, then
 * the stage, and waits out the sync before raising the scene change. _DispSide holds the current
 * snap page for PlayFormation and OnClickChenge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using match;
using AssetBundles;
using Ws;
using USnd;
using static CSDEF;

namespace MatchScene
{
	public class MatchSceneSyncObj : MatchSceneObj {
		[SerializeField]
		private MatchSceneSyncFormationObj _FormationLeft;
		[SerializeField]
		private CanvasGroup _CanvasGroupLeft;
		[SerializeField]
		private MatchSceneSyncFormationObj _FormationRight;
		[SerializeField]
		private CanvasGroup _CanvasGroupRight;
		[SerializeField]
		private GameObject _ObjContent;
		[SerializeField]
		private GameObject _ObjScrollView;
		[SerializeField]
		private SnapScrollRect _Snap;
		[SerializeField]
		private Text _TextTimer;
		[SerializeField]
		private Text _TextTimerIntro;
		[SerializeField]
		private GameObject _ObjButton;

		[SerializeField]
		private TweenManager _TweenManagerLoading;

		/// <summary>
		/// Values are cast to int and used as snap page indices, so LEFT is page 0 and RIGHT is
		/// page 1.
		/// </summary>
		private enum DISP_SIDE
		{
			LEFT,
			RIGHT,
		}
		private DISP_SIDE _DispSide;

		public override IEnumerator Init(MatchSceneConfig sceneConfig)
		{
			yield return base.Init(sceneConfig);

			// This runs before the tips check, so the loading tween and timer state are set in
			// both branches.
			SetUpBottomInfo();

			// チップス表示の場合
			if ( MatchDataManager.IsDispTips() ){
				SpinnerManager.Instance.StartTips( TipsWindow.CreateMatchTipsIds() );
				_FormationLeft.transform.gameObject.SetActive( false );
				_FormationRight.transform.gameObject.SetActive( false );

				// Returning here skips formation setup and SetUpSnap; PlayFormation also exits
				// early in tips mode.
				yield break;
			}
			
			// Both setups start before the wait, so they run at the same time.
			_Tasks.Clear();
			_Tasks.Add(StartCoroutine(_FormationLeft.SetUp((TEAM.SIDE)MatchDataManager.dispLeft)));
			_Tasks.Add(StartCoroutine(_FormationRight.SetUp((TEAM.SIDE)MatchDataManager.dispRight)));
			yield return WaitEndTask();

			SetUpSnap();
			// Both panels stay invisible until PlayFormation reveals each one in turn.
			_CanvasGroupLeft.alpha = 0.0f;
			_CanvasGroupRight.alpha = 0.0f;
		}

		private void SetUpSnap()
		{
			foreach (Transform item in _ObjContent.transform)
			{
				// Each page is widened to the scroll view's width and keeps its own height, so a
				// single page fills the view.
				item.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(_ObjScrollView.GetComponent<RectTransform>().rect.width, item.gameObject.GetComponent<RectTransform>().sizeDelta.y);
			}

			_DispSide = DISP_SIDE.LEFT;
			// The page count is the number of content children.
			_Snap.MaxPageH = _ObjContent.transform.gameObject.transform.childCount;
			_Snap.SetPageIndexH((int)_DispSide, true);
		}


		private void SetUpBottomInfo()
		{
			_ObjButton.transform.gameObject.SetActive( false );
			_TextTimer.transform.gameObject.SetActive(false);
			_TextTimerIntro.transform.gameObject.SetActive(false);

			// Only non-friend matches show the loading tween; friend matches get the countdown
			// from CheckSetUpTime instead.
			if (MatchDataManager.matchType != MATCH.TYPE.FRIEND)
			{
				_TweenManagerLoading.gameObject.SetActive(true);
			}
			else
			{
				_TweenManagerLoading.gameObject.SetActive(false);
			}
		}

		protected override IEnumerator PlayScene()
		{
			_TweenManagerLoading.Run(true);

			yield return base.PlayScene();
			// Started without a yield, so the countdown runs each frame beside SetUpMatch and is
			// never awaited.
			StartCoroutine(CheckSetUpTime());
			yield return SetUpMatch();
			EventManager.GetInstance().InvokeSceneChanged();
		}

		private IEnumerator CheckSetUpTime()
		{
			if (MatchDataManager.matchType != MATCH.TYPE.FRIEND)
			{
				yield break;
			}

			_TextTimer.transform.gameObject.SetActive(true);
			_TextTimerIntro.transform.gameObject.SetActive(true);

			// The limit is floored to whole seconds, e.g. 30.7 shows as 30.
			_TextTimerIntro.text = string.Format(TextResources.GetText("TXT_NB__00087"), Mathf.FloorToInt(MatchSyncManager.Instance.GetTimeLimit()));

			bool isContinue = true;
			while (isContinue)
			{
				float timeRest = MatchSyncManager.Instance.GetTimeRest();
				_TextTimer.text = Mathf.FloorToInt(timeRest).ToString();

				// The loop ends on the first non-positive reading, and that reading stays on
				// screen floored, e.g. -0.2 shows -1.
				if (timeRest <= 0)
				{
					isContinue = false;
					break;
				}
				yield return null;
			}
		}

		private IEnumerator SetUpMatch()
		{
			_Tasks.Clear();
			_Tasks.Add(StartCoroutine(SetUp3D()));
			_Tasks.Add(StartCoroutine(SetUpStampChat()));
			_Tasks.Add(StartCoroutine(PlayFormation()));
			yield return WaitEndTask();

			// The stage loads only after 3D setup, stamp chat and the formation reveal have all
			// ended.
			yield return Match3DManager.Instance.SetStage(Define.DicStage[_SceneConfig.Scene]);

			Match3DManager.Instance.PlayStage();
			MatchSyncManager.Instance.StartSync();

			// Waits as long as IsSync() returns true.
			yield return new WaitWhile(() =>
				{
					bool _boolean = true;
					return MatchSyncManager.Instance.IsSync() == _boolean;
				});
		}


		private IEnumerator SetUp3D()
		{
			yield return Match3DManager.Instance.SetUp();
		}

		private IEnumerator SetUpStampChat()
		{
			if (MatchDataManager.IsStampEnable())
			{
				if (MatchDataManager.matchType == MATCH.TYPE.PLAY22)
				{
					// For PLAY22, every user in the right-displayed team's card list is passed to
					// AddDisappear before connecting.
					foreach (MatchDataManager.MatchCard matchCard in MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].matchCardList)
					{
						MatchStampManager.Instance.AddDisappear(matchCard.userId);
					}
				}
				yield return MatchStampManager.Instance.Connect();
			}
			else
			{
				//スタンプ送信不可
				match.MatchEventMan.GetInstance().InvokeStampSendDisabled();
				// No connection is attempted; listeners get both the send-disabled and the
				// connect-failed events.
				EventManager.GetInstance().InvokeStampConnectFailed();
			}
		}

		private IEnumerator PlayFormation()
		{
			if (MatchDataManager.IsDispTips())
			{
				yield break;
			}

			// 左
			_DispSide = DISP_SIDE.LEFT;
			// Passes true here, while OnClickChenge passes false for the same call.
			_Snap.SetPageIndexH((int)_DispSide, true);
			_CanvasGroupLeft.alpha = 1.0f;
			_FormationLeft.Play();
			yield return new WaitWhile(() =>
				{
					bool _boolean = true;
					return _FormationLeft.IsPlaying() == _boolean;
				});


			// One-second pause between the left and right reveals.
			yield return new WaitForSeconds(1.0f);
			// 右
			_DispSide = DISP_SIDE.RIGHT;
			_Snap.SetPageIndexH((int)_DispSide, true);
			_CanvasGroupRight.alpha = 1.0f;
			_FormationRight.Play();
			yield return new WaitWhile(() =>
				{
					bool _boolean = true;
					return _FormationRight.IsPlaying() == _boolean;
				});

			// The change button appears only after both reveals finish, and never in tips mode.
			_ObjButton.transform.gameObject.SetActive( true );
		}

		public override IEnumerator Finish()
		{
			yield return base.Finish();

			//チップス表示が取れてなかったら,取る.
			if(SpinnerManager.Instance.TipsBusy){
				SpinnerManager.Instance.StopTips();
				// Blocks until the spinner reports it is no longer busy.
				yield return new WaitUntil(() => !SpinnerManager.Instance.TipsBusy );
			}
		}

		public void OnClickChenge()
		{
			if (_IsClick == false)
			{
				_IsClick = true;
				AudioManager.Play(SoundManager.SE_OK, -1.0f);
				// Flips between the two pages: LEFT goes to RIGHT and RIGHT goes to LEFT.
				_DispSide = _DispSide == DISP_SIDE.LEFT ? DISP_SIDE.RIGHT : DISP_SIDE.LEFT;
				_Snap.SetPageIndexH((int)_DispSide, false);
				_IsClick = false;
			}
		}

		protected override void OnBackKeyRecieved()
		{
			// On this screen the back key only plays the NG sound.
			AudioManager.Play(SoundManager.SE_NG, -1.0f);
		}
	}
}
