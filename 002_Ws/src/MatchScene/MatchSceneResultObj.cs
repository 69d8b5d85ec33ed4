/*
 * Match result cutscene. PlayScene hides the panel, runs two loaders in parallel and waits for
 * both. One loader builds the match info prefab from the common base bundle. The other decides
 * win, draw or lose from the left and right team scores and prepares the matching visual. When
 * both are done, the panel becomes visible, the chosen result is revealed with its sound effect,
 * and the scene changes once, either after the display time, on a permitted tap, or on the back
 * key.
 */
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using static CSDEF;
using UnityEngine;
using UnityEngine.UI;
using Ws;

namespace MatchScene
{
	public class MatchSceneResultObj : MatchSceneObj
	{
		/// <summary>
		/// LWFオブジェクトの高さ
		/// </summary>
		private const int LWF_HIGHT = 188;

		/// <summary>
		/// 試合情報オブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _ObjMatchInfo = null;

		/// <summary>
		/// 勝利オブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _ObjWin = null;

		/// <summary>
		/// 引き分けオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _ObjDraw = null;

		/// <summary>
		/// 敗北オブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _ObjLose = null;

		/// <summary>
		/// LWFオブジェクト
		/// </summary>
		LWFObject _Lwf = null;

		/// <summary>
		/// 試合結果
		/// </summary>
		private CSDEF.MATCH.RESULT _Result = CSDEF.MATCH.RESULT.NONE;

		/// <summary>
		/// Only forwards to the base Init, which stores the config needed by the timed wait in
		/// PlayScene.
		/// </summary>
		public override IEnumerator Init(MatchSceneConfig sceneConfig)
		{
			yield return base.Init(sceneConfig);
		}

		/// <summary>
		/// 試合情報設定
		/// </summary>
		/// <returns></returns>
		private IEnumerator SetUpMatchInfo()
		{
			// 試合情報オブジェクト読み込み
			var asyncObj = AsBundleManager.LoadAssetAsync(Define.DicBundle[BUNDLE.MATCH_COMMON_BASE], Define.DicAsset[ASSET.MATCH_INFO], typeof(GameObject));
			// Runs the bundle load to completion before the asset is read.
			yield return StartCoroutine(asyncObj);
			var prefab = asyncObj.GetAsset<GameObject>();

			// If the prefab fails to load, nothing is built, but the bundle is still unloaded
			// below.
			if(prefab != null) {
				// 試合情報オブジェクト設定
				var go = Instantiate(prefab, _ObjMatchInfo.transform, false);
				// Makes the container's own Image fully transparent, so only the instantiated
				// prefab shows.
				_ObjMatchInfo.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
				var matchInfo = go.GetComponent<MatchInfoObj>();
				// The left display side fills the home slot and the right display side fills the
				// away slot; PK scores are passed together with the PK flag.
				if(matchInfo != null) {
					// 2層目の取得と設定
					matchInfo.dataCommon.Set(
						TextResources.GetText("TXT_NB__00018"),
						MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uScore,
						MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uScore,
						MatchDataManager.startInfo.matchSetting.PkMatchOn,
						MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uPKMatchScore,
						MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uPKMatchScore
					);
					// 3層目の取得と設定
					MatchInfoObj.DataMatchTeam dataMatchTeam = new MatchInfoObj.DataMatchTeam();
					dataMatchTeam.dataTeamHome.Set(
						(TEAM.SIDE)MatchDataManager.dispLeft,
						MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].teamName,
						MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].emblemId,
						MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].countryId,
						MatchDataManager.GetTextMatchInfoBottom((TEAM.SIDE)MatchDataManager.dispLeft)
					);
					dataMatchTeam.dataTeamAway.Set(
						(TEAM.SIDE)MatchDataManager.dispRight,
						MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].teamName,
						MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].emblemId,
						MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].countryId,
						MatchDataManager.GetTextMatchInfoBottom((TEAM.SIDE)MatchDataManager.dispRight)
					);
					// VS_MODE and TOURNAMENT clear both title texts; every other match type keeps
					// the text set through the team data.
					switch(MatchDataManager.matchType) {
						case MATCH.TYPE.VS_MODE:
						case MATCH.TYPE.TOURNAMENT:
							// 対戦モードとみんなの対戦はミニキャラクターを再生しない
							dataMatchTeam.dataTeamHome.SetTitleText(string.Empty);
							dataMatchTeam.dataTeamAway.SetTitleText(string.Empty);
							break;
						default:
							break;
					}
					// The team data must be assigned before matchInfo.Init runs.
					matchInfo.SetDataMatchTeam(dataMatchTeam);
					yield return matchInfo.Init();
				}
			}

			// 不要となったため破棄
			AsBundleManager.UnloadAssetBundle(Define.DicBundle[BUNDLE.MATCH_COMMON_BASE]);
		}

		/// <summary>
		/// WIN/DRAW/LOSE
		/// </summary>
		/// <returns></returns>
		private IEnumerator SetUpResult()
		{
			// 試合結果
			_Result = MATCH.RESULT.NONE;
			// Left is treated as the user and right as the rival, matching the sides used in
			// SetUpMatchInfo.
			ushort scoreUser = MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uScore;
			ushort scoreRival = MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uScore;
			ushort scorePKUser = MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].teamStats.uPKMatchScore;
			ushort scorePKRival = MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispRight].teamStats.uPKMatchScore;

			// 勝敗判定
			if(scoreUser == scoreRival) {
				// 同点だと判定時の追加要素を判定する
				if(MatchDataManager.startInfo.matchSetting.PkMatchOn) {
					// PK勝負
					if(scorePKUser > scorePKRival) {
						// PK scores are consulted only when regular scores tie. Example: 2-2 with
						// PK on and PK 4-3 gives WIN; 2-2 with PK off gives DRAW.
						_Result = MATCH.RESULT.WIN;
					} else if(scorePKUser < scorePKRival) {
						_Result = MATCH.RESULT.LOSE;
					} else {
						_Result = MATCH.RESULT.DRAW;
					}
				} else {
					_Result = MATCH.RESULT.DRAW;
				}
			} else {
				// Example: 1-3 gives LOSE without looking at the PK scores.
				if(scoreUser > scoreRival) {
					_Result = MATCH.RESULT.WIN;
				} else {
					_Result = MATCH.RESULT.LOSE;
				}
			}

			// 試合結果
			Sprite spriteResult = null;
			// All three visuals start transparent, so nothing shows until PlayScene raises the
			// alpha of the chosen one.
			_ObjWin.GetComponent<CanvasGroup>().alpha = 0.0f;
			_ObjDraw.GetComponent<CanvasGroup>().alpha = 0.0f;
			_ObjLose.GetComponent<CanvasGroup>().alpha = 0.0f;

			switch(_Result) {
				case MATCH.RESULT.WIN:
					// LWF読み込み設定
					_ObjWin.SetActive(true);

					// The load callback stores the created LWF object; the texture callback does
					// nothing.
					LWFLoader.CreateLWF(_ObjWin.GetComponent<RectTransform>(),
						Define.DicBundle[BUNDLE.MATCH_COMMON_SUB], "Match_ani_nrml_win_lwf", "Match_ani_nrml_win_info", 0,
						(int id, Dictionary<string, Texture2D> dic) => { }, (id, obj) => _Lwf = obj,
						LWF_HIGHT);

					// Waits until the loader has delivered the object. _ObjWin is then deactivated
					// and is only activated again in PlayScene.
					yield return new WaitWhile(() => _Lwf == null);
					_ObjWin.SetActive(false);
					break;
				case MATCH.RESULT.DRAW:
					// 画像読み込み設定
					var asyncSpriteDraw = AsBundleManager.LoadAssetAsync(Define.DicBundle[BUNDLE.MATCH_COMMON_SUB], "Match_ani_nrml_win_text03_draw", typeof(Sprite));
					// DRAW and LOSE load a sprite from the sub bundle, assign it to their Image
					// and unload that bundle right after.
					yield return StartCoroutine(asyncSpriteDraw);
					spriteResult = asyncSpriteDraw.GetAssetSprite();
					_ObjDraw.GetComponent<Image>().sprite = spriteResult;

					// 不要となったため破棄
					AsBundleManager.UnloadAssetBundle(Define.DicBundle[BUNDLE.MATCH_COMMON_SUB]);
					break;
				case MATCH.RESULT.LOSE:
					// 画像読み込み設定
					var asyncSpriteLose = AsBundleManager.LoadAssetAsync(Define.DicBundle[BUNDLE.MATCH_COMMON_SUB], "Match_ani_nrml_win_text04_lose", typeof(Sprite));
					yield return StartCoroutine(asyncSpriteLose);
					spriteResult = asyncSpriteLose.GetAssetSprite();
					_ObjLose.GetComponent<Image>().sprite = spriteResult;

					// 不要となったため破棄
					AsBundleManager.UnloadAssetBundle(Define.DicBundle[BUNDLE.MATCH_COMMON_SUB]);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Order matters: the panel stays transparent during loading, match data is prepared before
		/// the loaders read it, and both loaders must finish before anything is shown.
		/// </summary>
		protected override IEnumerator PlayScene()
		{
			// 親が非表示なので子アクティブでも意味がないので透明状態にして回避
			_CanvasGroup.alpha = 0.0f;

			// ここで選手情報を設定する
			MatchDataManager.resultInfo.SetInfo();

			// 試合結果画面
			_Tasks.Clear();
			// 試合情報設定
			_Tasks.Add(StartCoroutine(SetUpMatchInfo()));
			// WIN/DRAW/LOSE
			_Tasks.Add(StartCoroutine(SetUpResult()));

			// Blocks until both setup coroutines have finished.
			yield return WaitEndTask();

			// 非表示回避を解除してアクティブ化
			_CanvasGroup.alpha = 1.0f;

			// Yields one frame through the base implementation.
			yield return base.PlayScene();

			// タップされるかシーン表示時間が終了したらシーン終了
			StartCoroutine(WaitTimeOrTap(() => ChangeScene()));

			// Runs on the same frame the timer starts, so the timer counts from when the result is
			// revealed.
			switch(_Result) {
				case MATCH.RESULT.WIN:
					// WIN alone needs reactivation, since SetUpResult deactivated it after
					// loading.
					_ObjWin.SetActive(true);
					_ObjWin.GetComponent<CanvasGroup>().alpha = 1.0f;
					USnd.AudioManager.Play("se_sm_gameset_win_01");
					break;
				case MATCH.RESULT.DRAW:
					_ObjDraw.GetComponent<CanvasGroup>().alpha = 1.0f;
					USnd.AudioManager.Play("se_sm_gameset_draw_01");
					break;
				case MATCH.RESULT.LOSE:
					_ObjLose.GetComponent<CanvasGroup>().alpha = 1.0f;
					USnd.AudioManager.Play("se_sm_gameset_lose_01");
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// The back key may leave only when demo skipping is allowed and no scene change has been
		/// requested yet; otherwise it plays the NG sound.
		/// </summary>
		protected override void OnBackKeyRecieved()
		{
			if(!_IsClick && MatchDataManager.startInfo.matchSetting.DemoSkipOn) {
				// OKのタップ音
				USnd.AudioManager.Play(SoundManager.SE_OK);
				ChangeScene();
			} else {
				// NGのタップ音
				USnd.AudioManager.Play(SoundManager.SE_NG);
			}
		}

		/// <summary>
		/// シーン変更
		/// </summary>
		private void ChangeScene()
		{
			// The flag makes the scene-changed event fire at most once, whether the timer, a tap
			// or the back key triggers it.
			if(!_IsClick) {
				_IsClick = true;
				EventManager.GetInstance().InvokeSceneChanged();
			}
		}
	}
}
