/*
 * Holds static helpers for the VS mode screens: rank name lookup, an AP gauge drawn on a list of
 * left/right image pairs, and the matchmaking flow. createApMater maps one AP value onto the gauge
 * pairs, and updateApMater animates between two values by calling it once per frame. StartMatch
 * runs matchmaking as a coroutine tied to the matching dialog. It enters a match and polls until a
 * start or a failure. It reports through the callback, passing a CommandResult on start and null
 * on every other outcome.
 */
using Ws;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws.Net;
using Ws.Net.Mode.Vs;

public class VsModeDataManager : MonoBehaviour {


	public static readonly string VS_MODE_MAIN_BUNDLE = "ws/menu/match/vs/vs_mode_main";
	public static readonly string VS_MODE_MAIN_BUNDLE_SUB = "ws/menu/match/vs/vs_mode_main_sub";

	/// <summary>
	/// Stamp sizes for four tiers; each RESULT_ size is smaller than the plain size of the same
	/// tier, e.g. bronze 90 against 105.
	/// </summary>
	public const int SEALING_STAMP_SIZE_BRONZE = (int)(105);
	public const int SEALING_STAMP_SIZE_SILVER = (int)(120);
	public const int SEALING_STAMP_SIZE_GOLD = (int)(135);
	public const int SEALING_STAMP_SIZE_RAINBOW = (int)(150);
	public const int RESULT_SEALING_STAMP_SIZE_BRONZE = (int)(90);
	public const int RESULT_SEALING_STAMP_SIZE_SILVER = (int)(100);
	public const int RESULT_SEALING_STAMP_SIZE_GOLD = (int)(110);
	public const int RESULT_SEALING_STAMP_SIZE_RAINBOW = (int)(120);

	/// <summary>
	/// Holds the left and right images of one gauge segment; ImageMaterLeft and ImageMaterRight are
	/// read-only aliases of ImageLeft and ImageRight.
	/// </summary>
	public class ApMater{
		public ApMater(Image left, Image right){
			ImageLeft = left;
			ImageRight = right;
		}

		public Image ImageLeft{
			get; set;
		}
		public Image ImageRight{
			get; set;
		}
		public Image ImageMaterLeft => ImageLeft;
		public Image ImageMaterRight => ImageRight;
	}

	/// <summary>
	/// Ten colours indexed by createApMater; a segment's colour index runs from 1 to Count and is
	/// read at index minus 1.
	/// </summary>
	public static List<Color> _lstApColor = new List<Color> {
		new Color(0f, 0.6901961f, 0.9411765f),
		new Color(0f, 0.8f, 1f),
		new Color(0.003921569f, 0.8980392f, 0.8117647f),
		new Color(0f, 1f, 0.6f),
		new Color(0.4f, 1f, 0.4f),
		new Color(0.6f, 1f, 0.2f),
		new Color(0.8f, 1f, 0.2f),
		new Color(0.9568628f, 1f, 0.4039216f),
		new Color(1f, 0.9411765f, 0.1843137f),
		new Color(1f, 0.8823529f, 0.003921569f)
	};

	public static string getStadiumRankName(uint rank){
		// Builds the text key from the rank, e.g. rank 3 reads VS__RANK_3.
		return TextResources.GetText("VS__RANK_" + rank);
	}

	public static void createApMater(
		uint nextAp, 
		uint nowAp, 
		List<ApMater> lstApMater
	){
		// Each segment covers a tenth of nextAp and each colour step a tenth of that, both by
		// integer division. With nextAp below 10 the step is 0, so every segment is shown in the
		// last colour whenever nowAp is above 0.
		uint calcApPerStep = nextAp / 10;
		uint calcApPerSmallStep = calcApPerStep / 10;

		//左右のゲージの現在値を算出
		int i = 0;
		int colorIndex = 0;
		uint diffAp = 0;

		foreach(ApMater apMater in lstApMater){

			//減った分を算出
			if(calcApPerStep * i < nowAp){
				apMater.ImageLeft.gameObject.SetActive(true);
				apMater.ImageRight.gameObject.SetActive(true);

				diffAp = nowAp - (uint)(calcApPerStep * i);

				// Only the partly filled segment gets a graded colour; full segments take the last
				// colour. Continuing the example, segment 2 has diffAp 50 and a small step of 10,
				// so the loop counts up while 10*k+1 <= 50, stops at colorIndex 5, and uses colour
				// [4].
				if(diffAp < calcApPerStep){
					colorIndex = 1;
					foreach(Color c in _lstApColor){
						if((uint)(calcApPerSmallStep * colorIndex) + 1 <= diffAp){
							++colorIndex;
						}
						else{
							break;
						}
					}
					// The loop can raise colorIndex to Count+1 when every threshold is met, e.g.
					// when the small step is 0. The clamp keeps the index valid after the minus 1.
					if(colorIndex > _lstApColor.Count){
						colorIndex = _lstApColor.Count;
					}
				}
				else{
					colorIndex = _lstApColor.Count;
				}

				apMater.ImageLeft.color = _lstApColor[colorIndex-1];
				apMater.ImageRight.color = _lstApColor[colorIndex-1];
			}
			else{
				apMater.ImageLeft.gameObject.SetActive(false);
				apMater.ImageRight.gameObject.SetActive(false);
			}
			++i;
		}
	}

	/// <summary>
	/// befAp から nowAp までゲージを 1 秒(30 フレーム)かけて動かす.
	/// レベルアップ・ランクアップ時は最後にゲージを消す(演出の後で呼び出し側が戻す).
	/// </summary>
	public static IEnumerator updateApMater(int nextAp, int befAp, int nowAp, List<ApMater> lstApMater, bool bLvUp, bool bRankUp){
		const int STEP = 30;
		for(int i = 1; i <= STEP; ++i){
			// Interpolates in integer steps and clamps at 0 before the uint cast. For example,
			// befAp 100 and nowAp 400 give 110 on frame 1 and exactly 400 on frame 30.
			createApMater((uint)nextAp, (uint)Mathf.Max(0, befAp + (nowAp - befAp) * i / STEP), lstApMater);
			yield return null;
		}
		if(bLvUp || bRankUp){
			foreach(ApMater apMater in lstApMater){
				// Disables the Image components rather than their GameObjects, so a later
				// createApMater call, which only toggles SetActive, does not show them again.
				apMater.ImageLeft.enabled = false;
				apMater.ImageRight.enabled = false;
			}
		}
	}

	public static IEnumerator StartMatch(uint deckId, CSDEF.UNIFORM.SIDE uniformSide, Action<CommandResult> callback){
		//通常対戦マッチング中
		SingletonMonoBehaviour<DialogManager>.Instance.ShowDialogTMMatching(false);
		// Waits for the dialog to finish loading; if it is not active after that, the flow ends
		// with a null result.
		yield return new WaitWhile (()=> {return SingletonMonoBehaviour<DialogManager>.Instance.IsLoading();});

		//テクスチャ読み込みが終わったのでダイアログが閉じていないと思われる。
		if (!SingletonMonoBehaviour<DialogManager>.Instance.IsActiveDeplicate(DialogManager.TYPE_DEPLICATE.TMDialogMatching)){
			callback.Invoke(null);
			yield break;
		}

		bool isEnter = false;
		bool isBusyEnterMatch = true;
		// Entry loop. While an existing EnterMatch result says the next entry time is later than
		// the current JST time, it retries every second. It exits with isEnter set once a request
		// leaves no EnterMatch result, and exits without it if the dialog is closed.
		while(isBusyEnterMatch){
			//戻るボタンで抜けた時
			if (!SingletonMonoBehaviour<DialogManager>.Instance.IsActiveDeplicate(DialogManager.TYPE_DEPLICATE.TMDialogMatching)){
				isBusyEnterMatch = false;
				break;
			}

			if (WorkData.Work.Result.Mode.Vs.EnterMatch.Exists()){
				//次回対戦可能時刻が現在時刻より未来であれば、一秒まち。
				if(WorkData.Work.Result.Mode.Vs.EnterMatch.NextEntryAvailableDt.CompareTo(WTTime.GetNowJST()) > 0){
					yield return new WaitForSeconds (1f);
					continue;
				}
			}

			yield return WebApiManager.Request(new EnterMatch () { ConsumeBp = MatchDataManager.consumeBp, DeckId = deckId,  ConsumeScarf = MatchDataManager.useScarfNum, UniformSide = uniformSide});
			if (WorkData.Work.Result.Mode.Vs.EnterMatch.Exists ()) {
				//エントリー済み
			} else{
				isEnter = true;
				isBusyEnterMatch = false;
				break;
			}
		}

		yield return null;

		//戻るボタンで抜けた時
		if (!SingletonMonoBehaviour<DialogManager>.Instance.IsActiveDeplicate(DialogManager.TYPE_DEPLICATE.TMDialogMatching)){
			if (isEnter){
				yield return WebApiManager.Request(new CancelMatch ());
			}
			callback.Invoke(null);
			yield break;
		}

		bool isError = false;
		bool isStart = false;
		bool isBusyPolling = true;
		while(isBusyPolling){

			bool isInterval = true;
			float time = 0f;

			// Adds up frame time and sends one Polling request once the total exceeds
			// PollingIntervalSec. Closing the dialog ends the wait without a request, but the
			// result checks below still run on the last stored results.
			while(isInterval) {
				time += Time.deltaTime;

				if (time > WorkData.Work.Mode.Vs.PollingIntervalSec){
					yield return WebApiManager.Request(new Polling ());
					isInterval = false;
					break;
				}

				//戻るボタンで抜けた時
				if (!SingletonMonoBehaviour<DialogManager>.Instance.IsActiveDeplicate(DialogManager.TYPE_DEPLICATE.TMDialogMatching)){
					isInterval = false;
					break;
				}

				yield return null;
			}

			// Matching failure is checked before a StartMatch result, so failure wins when both
			// are present.
			if(WorkData.Work.Result.Mode.Vs.Polling.IsMatchingFailed){
				isBusyPolling = false;
				isError = true;
				break;
			} else if(WorkData.Work.Result.StartMatch.Exists()) {
				isBusyPolling = false;
				isStart = true;
				break;
			}

			//戻るボタンで抜けた時
			if (!SingletonMonoBehaviour<DialogManager>.Instance.IsActiveDeplicate(DialogManager.TYPE_DEPLICATE.TMDialogMatching)){
				isBusyPolling = false;
				break;
			}
		}

		if(isStart){
			yield return SingletonMonoBehaviour<DialogManager>.Instance.CloseDialogDeplicate(DialogManager.TYPE_DEPLICATE.TMDialogMatching);
			yield return new WaitWhile(()=>{return SingletonMonoBehaviour<DialogManager>.Instance.IsActiveDeplicate(DialogManager.TYPE_DEPLICATE.TMDialogMatching);});
			yield return SingletonMonoBehaviour<DialogManager>.Instance.CloseDialogDeplicate(DialogManager.TYPE_DEPLICATE.TMDialogMatching);

			//商用CPU戦の場合は対戦開始時に、ローディング画面を出さない為、対戦準備中の文言を表示する。
			if (WorkData.Work.Result.Mode.Vs.Polling.RivalUserId > 0 && WorkData.Work.Result.StartMatch.AwayTeam.IsNpc) {
				SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog ((TextResources.GetText ("TXT_VM__00078")));
				yield return new WaitWhile (()=> { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive(); });
			}

			callback.Invoke(new CommandResult());
		} else {
			// A failure closes the dialog and shows an error message before returning null. Any
			// other exit from polling means the dialog was closed, so the match is cancelled.
			if(isError){
				yield return SingletonMonoBehaviour<DialogManager>.Instance.CloseDialogDeplicate(DialogManager.TYPE_DEPLICATE.TMDialogMatching);

				SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
					TextResources.GetText("TXT_TM__00138"),
					DialogManager.TemplateType.Single,
					TextResources.GetText("TXT_TM__00032"),
					null,
					0,
					RESULT_SEALING_STAMP_SIZE_SILVER,
					DialogManager.SizeType.Small,
					null,
					null,
					new MessageDialog.Option (MessageDialog.Option.Default){isTournament = false});

				yield return new WaitWhile (()=> { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive(); });
			} else {
				//ユーザがキャンセルした場合。
				yield return WebApiManager.Request(new CancelMatch ());
			}

			callback.Invoke(null);
			yield break;
		}
	}

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}
}
