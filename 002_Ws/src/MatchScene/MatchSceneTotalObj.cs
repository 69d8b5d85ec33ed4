/*
 * Builds the post-match statistics screen from MatchDataManager.resultInfo. The team at dispLeft
 * fills every Home widget and the team at dispRight every Away widget. PlayScene hides the canvas
 * and refreshes resultInfo. It loads the match-info and scorer-list prefabs in parallel while
 * filling the stat texts and OK button. When both loads end it shows the canvas, runs the base
 * scene and tween, and half a second later starts the scorer scroll animations. The OK button or
 * back key raises the scene change once, guarded by _IsClick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;
using Ws;
using USnd;
using static CSDEF;

namespace MatchScene
{
	public class MatchSceneTotalObj : MatchSceneObj {
		[SerializeField]
		private GameObject _ObjMatchInfo;
		[SerializeField]
		private GameObject _ObjScoreInfoHome;
		[SerializeField]
		private GameObject _ObjScoreInfoAway;
		[SerializeField]
		private GameObject _ObjButtonOK;

		[SerializeField]
		private Text _TextHomePossesion;
		[SerializeField]
		private Text _TextHomeShoot;
		[SerializeField]
		private Text _TextHomeFoul;
		[SerializeField]
		private Text _TextHomeCK;
		[SerializeField]
		private Text _TextHomeFK;
		[SerializeField]
		private Text _TextHomePass;
		[SerializeField]
		private Text _TextHomeCross;
		[SerializeField]
		private Text _TextHomePassCut;
		[SerializeField]
		private Text _TextHomeTackle;
		[SerializeField]
		private Text _TextHomeSave;

		[SerializeField]
		private Text _TextAwayPossesion;
		[SerializeField]
		private Text _TextAwayShoot;
		[SerializeField]
		private Text _TextAwayFoul;
		[SerializeField]
		private Text _TextAwayCK;
		[SerializeField]
		private Text _TextAwayFK;
		[SerializeField]
		private Text _TextAwayPass;
		[SerializeField]
		private Text _TextAwayCross;
		[SerializeField]
		private Text _TextAwayPassCut;
		[SerializeField]
		private Text _TextAwayTackle;
		[SerializeField]
		private Text _TextAwaySave;


		[SerializeField]
		private TweenManager _TweenManager; 
		/// <summary>
		/// These are created at runtime from bundle prefabs, not serialized; they stay null until
		/// the loaders assign them.
		/// </summary>
		private MatchInfoObj _MatchInfo;
		private ScoreInfoScrollViewObj _ScoreInfoHome;
		private ScoreInfoScrollViewObj _ScoreInfoAway;


		public override IEnumerator Init(MatchSceneConfig sceneConfig)
		{
			_Tasks.Clear();
			// Base initialisation is started as a task and awaited through WaitEndTask.
			_Tasks.Add(StartCoroutine(base.Init(sceneConfig)));
			yield return WaitEndTask();
		}

		private IEnumerator SetUpMatchInfo()
		{
			// The bundle and asset names come from the Define lookup tables.
			var asyncObj = AsBundleManager.LoadAssetAsync(Define.DicBundle[ BUNDLE.MATCH_COMMON_BASE ], Define.DicAsset[ASSET.MATCH_INFO], typeof(GameObject));
			yield return asyncObj;
			GameObject prefab = asyncObj.GetAsset<GameObject>();
			// If the prefab fails to load, building is skipped but the bundle is still unloaded
			// below.
			if (prefab != null)
			{
				GameObject go = Instantiate(prefab, _ObjMatchInfo.transform, false);
				// The container's own Image is made fully transparent once the prefab sits inside
				// it.
				_ObjMatchInfo.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 0.0f);

				_MatchInfo = go.GetComponent<MatchInfoObj>();
				if (_MatchInfo != null)
				{
					// Sets the header text, left and right scores, the PK flag and both PK scores,
					// always left team first.
					_MatchInfo.dataCommon.Set(TextResources.GetText("TXT_NB__00018"), MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uScore, MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uScore, MatchDataManager.startInfo.matchSetting.PkMatchOn, MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uPKMatchScore, MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uPKMatchScore);

					MatchInfoObj.DataMatchTeam dataMatchTeam = new MatchInfoObj.DataMatchTeam();
					dataMatchTeam.dataTeamHome.Set(					
						(TEAM.SIDE)MatchDataManager.dispLeft,
						MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].teamName,
						MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].emblemId,
						MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].countryId,
						MatchDataManager.GetTextMatchInfoBottom((TEAM.SIDE)MatchDataManager.dispLeft),
						false
					);
					dataMatchTeam.dataTeamAway.Set(
						(TEAM.SIDE)MatchDataManager.dispRight,
						MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].teamName,
						MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].emblemId,
						MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].countryId,
						MatchDataManager.GetTextMatchInfoBottom((TEAM.SIDE)MatchDataManager.dispRight),
						false
					);

					// VS_MODE and TOURNAMENT clear both team titles; other match types keep what
					// Set gave them.
					switch( MatchDataManager.matchType ){
					case MATCH.TYPE.VS_MODE:
					case MATCH.TYPE.TOURNAMENT:
						dataMatchTeam.dataTeamHome.SetTitleText( string.Empty );
						dataMatchTeam.dataTeamAway.SetTitleText( string.Empty );
						break;
					}

					_MatchInfo.SetDataMatchTeam( dataMatchTeam );

					// MatchInfoObj finishes initialising before the bundle is unloaded.
					yield return _MatchInfo.Init();
				}
			}
			// SetUpScoreInfo unloads this same bundle when it finishes.
			Ws.AsBundleManager.UnloadAssetBundle(Define.DicBundle[ BUNDLE.MATCH_COMMON_BASE ]);
		}

		private IEnumerator SetUpScoreInfo()
		{
			var asyncObj = AsBundleManager.LoadAssetAsync(Define.DicBundle[ BUNDLE.MATCH_COMMON_BASE ], Define.DicAsset[ASSET.SCORE_INFO], typeof(GameObject));
			yield return asyncObj;
			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if (null != prefab)
			{
				// One prefab is instantiated twice, once into the home container and once into the
				// away container.
				GameObject go = Instantiate(prefab, _ObjScoreInfoHome.transform, false);

				_ScoreInfoHome = go.GetComponent<ScoreInfoScrollViewObj>();
				if (null != _ScoreInfoHome)
				{
					// ホーム
					if (MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].scoredPlayer.Count > 0)
					{
						foreach (MatchDataManager.ResultInfo.TeamResultInfo.ScoredPlayer scoredPlayer in MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].scoredPlayer)
						{
							// Each scorer becomes an entry with time, added time and short name,
							// and the list is filled before Init runs. With no scorers, Init runs
							// on an empty list.
							_ScoreInfoHome.scoreItemInfoList.Add(new ScoreInfoScrollViewObj.ScoreItemInfo() { time = scoredPlayer.time, timeAdd = scoredPlayer.timeAdd, playerName = scoredPlayer.playerNameShort });
						}
					}

					yield return _ScoreInfoHome.Init();
				}

				// アウェイ
				go = Instantiate(prefab, _ObjScoreInfoAway.transform, false);

				_ScoreInfoAway = go.GetComponent<ScoreInfoScrollViewObj>();
				if (null != _ScoreInfoAway)
				{
					// Same as home, using the dispRight team's scorers.
					if (MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].scoredPlayer.Count > 0)
					{
						foreach (MatchDataManager.ResultInfo.TeamResultInfo.ScoredPlayer scoredPlayer in MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].scoredPlayer)
						{
							_ScoreInfoAway.scoreItemInfoList.Add(new ScoreInfoScrollViewObj.ScoreItemInfo() { time = scoredPlayer.time, timeAdd = scoredPlayer.timeAdd, playerName = scoredPlayer.playerNameShort });
						}
					}

					yield return _ScoreInfoAway.Init();
				}
			}
			AsBundleManager.UnloadAssetBundle(Define.DicBundle[ BUNDLE.MATCH_COMMON_BASE ]);
		}


		private void SetUpText()
		{
			// Possession gets a percent sign, e.g. 55 shows as "55%".
			_TextHomePossesion.text = string.Format("{0}%", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uPossession);
			// Shots show the total with on-target shots in parentheses, e.g. "12(5)". Fouls show
			// offsides the same way.
			_TextHomeShoot.text = string.Format("{0}({1})", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uShoot, MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uShootInGoalMouth);
			_TextHomeFoul.text = string.Format("{0}({1})", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uFoul, MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uOffside);
			_TextHomeCK.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uCK);
			_TextHomeFK.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uFK);
			_TextHomePass.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uPass);
			_TextHomeCross.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uCross);
			_TextHomePassCut.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uPasscut);
			// The tackle figure is uTackle plus uChasing, e.g. 8 and 3 show as "11".
			_TextHomeTackle.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uTackle + MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uChasing);
			_TextHomeSave.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uSave);

			// The away texts mirror the home ones, using dispRight.
			_TextAwayPossesion.text = string.Format("{0}%", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uPossession);
			_TextAwayShoot.text = string.Format("{0}({1})", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uShoot, MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uShootInGoalMouth);
			_TextAwayFoul.text = string.Format("{0}({1})", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uFoul, MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uOffside);
			_TextAwayCK.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uCK);
			_TextAwayFK.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uFK);
			_TextAwayPass.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uPass);
			_TextAwayCross.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uCross);
			_TextAwayPassCut.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uPasscut);
			_TextAwayTackle.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uTackle + MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uChasing);
			_TextAwaySave.text = string.Format("{0}", MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uSave);

		}

		private void SetUpButton(){
			// The screen may have no OK button; then nothing here runs.
			if( _ObjButtonOK != null ){
				// Tutorial hides the button, tournament uses the tournament sprite, and every
				// other type uses the default sprite before the button is shown.
				if( MatchDataManager.matchType == MATCH.TYPE.TUTORIAL ){
					_ObjButtonOK.SetActive( false );
				}
				else {
					switch( MatchDataManager.matchType ){
					case MATCH.TYPE.TOURNAMENT:
						_ObjButtonOK.GetComponent<ButtonSpriteChanger>().SetSprite( ButtonSpriteChanger.TYPE.TOURNAMENT );
						break;

					default:
						_ObjButtonOK.GetComponent<ButtonSpriteChanger>().SetSprite( ButtonSpriteChanger.TYPE.DEFAULT );
						break;
					}

					_ObjButtonOK.SetActive( true );
				}
			}
		}

		protected override IEnumerator PlayScene()
		{

			// The canvas stays hidden until both prefab loads finish, so the screen is never seen
			// half-built.
			_CanvasGroup.alpha = 0.0f;

			// SetInfo runs first because both loaders and SetUpText read resultInfo.
			MatchDataManager.resultInfo.SetInfo();

			_Tasks.Clear();
			_Tasks.Add(StartCoroutine(SetUpMatchInfo()));
			_Tasks.Add(StartCoroutine(SetUpScoreInfo()));

			// These run at once while the two loaders are still in progress.
			SetUpText();
			SetUpButton();

			yield return WaitEndTask();

			_CanvasGroup.alpha = 1.0f;
			yield return base.PlayScene();
			_TweenManager.Run(true);
			AudioManager.Play("se_sm_stats_01");

			// Half-second delay after the tween starts before the scorer lists scroll.
			yield return new WaitForSeconds(0.5f);
			// Both lists are assigned in SetUpScoreInfo, which has finished by this point.
			_ScoreInfoHome.PlayScrollAnimation();
			_ScoreInfoAway.PlayScrollAnimation();
		}

		public void OnClickButtonOK()
		{
			if (_IsClick == false)
			{
				// _IsClick is never reset here, so later clicks and back presses cannot raise the
				// scene change again.
				_IsClick = true;
				AudioManager.Play(SoundManager.SE_OK, -1.0f);
				EventManager.GetInstance().InvokeSceneChanged();
			}
		}

		protected override void OnBackKeyRecieved()
		{
			// Once OK has been handled, back only plays the NG sound; before that it acts like
			// pressing OK.
			if (_IsClick)
			{
				AudioManager.Play(SoundManager.SE_NG, -1.0f);
			}
			else
			{
				OnClickButtonOK();
			}
		}
	}
}
