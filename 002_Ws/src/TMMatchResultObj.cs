/*
 * Runs the tournament match result screens and the reward top page as Unity coroutines. The EP
 * screen first plays the gained-EP page and then the high-score page. The high-score page works
 * out where the new total ranks among the earlier high scores, animates the changed rows, shows
 * reward popups one by one and waits for a click. The support screen loads a window listing
 * suggested users and sends a support request for a chosen user after the player confirms it. For
 * each class, Init must finish before PlayAnimation, because PlayAnimation reads the state that
 * Init builds, such as the sorted scores, the loaded LWF or the support window.
 */
using System.Collections;
using System.Collections.Generic;
//------------------------------------------------------------

using USnd;
using Ws;
using Ws.Net;
using Net = Ws.Net;
using Ws.WorkData;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// EP
/// </summary>
public class TMMatchResultEPHighScoreObj : TMObj, IDisposable
{
	/// <summary>
	/// オブジェクト:ハイスコア
	/// </summary>
    public GameObject objHighScore;

	/// <summary>
	/// オブジェクト:背景
	/// </summary>
    public GameObject objBackground;

	/// <summary>
	/// オブジェクト:ハイスコア 累計獲得EP
	/// </summary>
	public GameObject objHighScoreTotal;

	/// <summary>
	/// テキスト:ハイスコア 累計獲得EP
	/// </summary>
	public Text textHighScoreTotal;

	/// <summary>
	/// オブジェクト:ハイスコア ハイスコアリスト
	/// </summary>
	public GameObject[] objHighScores = new GameObject[0];

	/// <summary>
	/// オブジェクト:ハイスコア お知らせ
	/// </summary>
	public GameObject[] objHighScoreNews = new GameObject[0];

	/// <summary>
	/// テキスト:ハイスコア ハイスコアリスト
	/// </summary>
	public Text[] textHighScoreEPs = new Text[0];

	/// <summary>
	/// オブジェクト:ハイスコア 画像
	/// </summary>
	public GameObject lwfHighScore;
	//------------------

	/// <summary>
	/// ハイスコアの順位
	/// </summary>
	private int _indexScoreRankNew;

	/// <summary>
	/// ハイスコア更新
	/// </summary>
	private bool _isNewScore;

	/// <summary>
	/// 画像が
	/// </summary>
	private bool _islwfHighScoreBusy;

	/// <summary>
	/// ハイスコア画像
	/// </summary>
    private LWFObject _lwfHighScore;

	/// <summary>
	/// 今回のハイスコア
	/// </summary>
	private uint _scoreNew;

	/// <summary>
	/// 今回のハイスコアの累計獲得EP
	/// </summary>
	private uint _scoreTotalNew;

	/// <summary>
	/// 1つ前のハイスコア
	/// </summary>
    private uint[] _scoresBefore = new uint[TMDataManager.EP_SCORE_NUM_MAX];

	/// <summary>
	/// 更新後のハイスコア
	/// </summary>
    private uint[] _scoresAfter = new uint[TMDataManager.EP_SCORE_NUM_MAX];

	/// <summary>
	/// EP加算のオジェクト参照
	/// </summary>
	private TMMatchResultEPGetScoreObj _getScore;

	/// <summary>
	/// ボタンを押したかとう
	/// </summary>
	private bool _isClickButtonOK;

	/// <summary>
	/// 表示
	/// </summary>
	/// <returns>The init.</returns>
	/// <param name="getScore">獲得したハイスコア情報とか.</param>
    public IEnumerator Init(TMMatchResultEPGetScoreObj getScore)
    {
		// Stored so PlayUpdateHighScore can turn the EP gauge particles off during the effect and
		// back on afterwards.
		_getScore = getScore;
		// The panel stays fully transparent until PlayAnimation sets its alpha to 1.
		this.gameObject.GetComponent<CanvasGroup>().alpha = 0;
		var result = Work.Result.Mode.Tm.EndMatch.EpHiScoreResult;
		// ハイスコア確認
		if( result.Exists() )
		{
			// With no result, or a TotalEp of 0, none of the ranking below runs, so _isNewScore
			// keeps its default of false and PlayUpdateHighScore skips straight to the rewards.
			if( result.TotalEp > 0 )
			{
				// データセット
				_scoreNew = result.TotalEp;

				// Both arrays are zeroed because the loops below write only some slots; slots with
				// no earlier score count as 0.
				int i;
				for (i = 0; i < TMDataManager.EP_SCORE_NUM_MAX; i++) 
				{
					_scoresBefore[i] = 0;
					_scoresAfter[i] = 0;
				}

				// Earlier scores are copied in the order received, and the insertion below treats
				// slot 0 as the best; the list must hold no more than EP_SCORE_NUM_MAX values.
				uint index = 0;
				if( result.BeforeEpHiScores.Count > 0 )
				{
					foreach (WorkData.Common.UintValueWork scoreSetting in result.BeforeEpHiScores)
					{
						_scoresBefore [index] = scoreSetting.Value;
						index++;
					}
				}

				// Inserts the new score at the first slot it strictly beats and shifts lower
				// entries down one place, dropping the last. Example: before {500,300,100} and new
				// 400 gives slot 0 = 500, then 400 > 300 at i=1, so after = {500,400,300} and rank
				// index 1. A score equal to an existing one does not rank above it.
				for ( i = 0; i < TMDataManager.EP_SCORE_NUM_MAX; i++) 
				{
					if (_scoreNew > _scoresBefore [i]) 
					{
						_isNewScore = true;
						_indexScoreRankNew = i;
		
						_scoresAfter[i] = _scoreNew;

						if (i + 1 < TMDataManager.EP_SCORE_NUM_MAX) 
						{
							int j = 0;
							for ( j = i + 1; j < TMDataManager.EP_SCORE_NUM_MAX; j++) {
								_scoresAfter [j] = _scoresBefore [j - 1];
							}
						}

						// Stops after the insertion because the shift has already filled every
						// later slot of _scoresAfter.
						break;
					}
					else
					{
						_scoresAfter[i] = _scoresBefore[i];
					}
				}
				// 累計獲得EPを計算をする
				for ( i = 0; i < TMDataManager.EP_SCORE_NUM_MAX; i++) 
				{
					// The total is the sum of the updated list; for the example above, 500+400+300
					// = 1200.
					_scoreTotalNew+=_scoresAfter[i];
				}
			}
		}


		// 初期化
		objHighScore.GetComponent<CanvasGroup>().alpha = 0;
		// The row is active but transparent, so the layout exists before it fades in.
		objHighScore.SetActive (true);
		objBackground.GetComponent<CanvasGroup>().alpha = 0;

		// The total text is set now, but its object stays hidden until the LWF raises its
		// "highScoreTxt" event.
		textHighScoreTotal.text = _scoreTotalNew.ToString();
		objHighScoreTotal.SetActive (false);

		// Loops over objHighScores.Length while also indexing textHighScoreEPs, objHighScoreNews
		// and _scoresBefore, so those must be at least as long. The rows show the old scores
		// first, and the animations change them later.
		for (int i = 0; i < objHighScores.Length; i++)
		{
			textHighScoreEPs [i].text = _scoresBefore[i].ToString();
			objHighScoreNews [i].GetComponent<CanvasGroup> ().alpha = 0;
		}
        // LWF生成
		LWFLoader.CreateLWF(lwfHighScore.GetComponent<RectTransform>(), TMDataManager.BUNDLE_PATH_TM_SUB, "Match_ani_champ_high_lwf", "Match_ani_champ_high_info", 0, null, (id, obj) =>
            {
                // The loader callback keeps the LWF object and wires its movie events: the text
                // event reveals the total, the flash event plays a sound, and the end event clears
                // the busy flag that PlayUpdateHighScore waits on.
                _lwfHighScore = obj;
				_lwfHighScore.lwf.AddEventHandler("highScoreTxt", (LWF.Movie m, LWF.Button b) =>
					{
						objHighScoreTotal.SetActive (true);
					});
				_lwfHighScore.lwf.AddEventHandler("highScoreFlash", (LWF.Movie m, LWF.Button b) =>
					{
						AudioManager.Play (SoundManager.SE_GC_ITEM_GET1, -1);
					});
				_lwfHighScore.lwf.AddEventHandler("highScoreEnd", (LWF.Movie m, LWF.Button b) =>
					{
						_islwfHighScoreBusy = false;
					});

            });

		// Init does not finish until the loader callback has set _lwfHighScore.
		Predicate<bool> endCondition = delegate(bool value) { return _lwfHighScore == null; };
		yield return new WaitWhile(() => endCondition(true));

		// Waits one more frame after the LWF is set before Init returns.
		yield return null;
	}

	/// <summary>
	/// ハイスコアの演出
	/// </summary>
	/// <returns>The animation.</returns>
    public IEnumerator PlayAnimation()
    {
		// The panel is shown only while the high-score sequence runs, then hidden again.
		this.gameObject.GetComponent<CanvasGroup>().alpha = 1;
       // 初期化
		yield return PlayUpdateHighScore ();

		this.gameObject.GetComponent<CanvasGroup>().alpha = 0;
	}

	/// <summary>
	/// ハイスコア更新演出
	/// </summary>
	/// <returns>The update high score.</returns>
	private IEnumerator PlayUpdateHighScore()
	{
		// ハイスコア判定
		if (_isNewScore) 
		{
			// The whole ranking effect is played only when Init found that the new total entered
			// the list.
			objHighScore.GetComponent<CanvasGroup>().alpha = 1;
			// コルーチンのリスト
			List<Coroutine> listCoroutine = new List<Coroutine>();

			// 点滅
			Coroutine coroutineFlash1;
			// Particles are turned back on only after the panel slides away at the end.
			_getScore.epGauge.SetActiveParticle(false);
			// PlayFlash without repeat and with phase 0 sets alpha to sin(π/2·t/0.5), so the
			// background fades from 0 to 1 over 0.5 s and then stops.
			coroutineFlash1 = StartCoroutine(PlayFlash (objBackground, 0.5f, 0.0f, false));
			listCoroutine.Add (coroutineFlash1);

			foreach (Coroutine c in listCoroutine) 
			{
				yield return c;
			}

			listCoroutine.Clear ();

            // The whoosh goes with the rows sliding to the centre.
            AudioManager.Play(SoundManager.SE_RM_WHOOSH01, -1);
			// ハイスコアを中央に移動
			Coroutine coroutineHighScoreCenterX;
			for (int i = 0; i < objHighScores.Length; i++) 
			{
				// Each row moves its x to 0 over 0.3 s and keeps y and z. Row i starts i·0.1 s
				// later, so the row at i=2 begins after 0.2 s and the rows arrive one after
				// another.
				coroutineHighScoreCenterX = StartCoroutine (SimpleAnimation.Move (SimpleAnimation.EaseType.easeOutCubic, 
					                           objHighScores [i].GetComponent<RectTransform>(), 
					                           0.3f, 
					                           new Vector3 (objHighScores [i].transform.localPosition.x, objHighScores [i].transform.localPosition.y, objHighScores [i].transform.localPosition.z),
					                           new Vector3 (0.0f, objHighScores [i].transform.localPosition.y, objHighScores [i].transform.localPosition.z), i * 0.1f));
				listCoroutine.Add (coroutineHighScoreCenterX);
			}

			foreach (Coroutine c in listCoroutine) 
			{
				yield return c;
			}
            // Stops any sound effects the move animations may still be playing before the next
            // step.
            SimpleAnimation.StopSEAll();
			listCoroutine.Clear ();

			yield return new WaitForSeconds (0.3f);

			// The row at the new rank grows linearly from scale 1.0 to 1.2 over 0.2 s and keeps
			// that size.
			yield return PlayExpand (objHighScores [_indexScoreRankNew], 0.2f, 1.0f, 1.2f);
			yield return new WaitForSeconds (0.3f);

			// Started without waiting, so the rows below can flip at the same time as this row
			// counts up from the old value to the new one.
			Coroutine coroutineCountUp = StartCoroutine(SimpleAnimation.CountUpNumber(
				SimpleAnimation.EaseType.linear, 
				textHighScoreEPs [_indexScoreRankNew], 
				0.4f, 
				_scoresBefore [_indexScoreRankNew], 
				_scoresAfter [_indexScoreRankNew],
				null,
				0.0f,
				true,
				SimpleAnimation.dicSEAnimLevelDefault));

			// Only rows below the new rank change, because the insertion shifted them down by one.
			if (_indexScoreRankNew + 1 < objHighScores.Length) 
			{
				int times = 1;
				for (int i = _indexScoreRankNew + 1; i < objHighScores.Length; i++) 
				{
					// Each lower row flips to its shifted value, starting 0.2 s later than the one
					// above it: rank+1 at 0.2 s, rank+2 at 0.4 s.
					Coroutine count = StartCoroutine (PlayReplaceNumber (textHighScoreEPs [i], 0.2f, _scoresBefore [i], _scoresAfter [i], 0.2f * times));
					listCoroutine.Add (count);
					times++;
				}
			}

			// Waits for the count-up first, then for the flips, so every number is final before
			// the news flash begins.
			yield return coroutineCountUp;
            SimpleAnimation.StopSEAll();

			foreach (Coroutine c in listCoroutine) 
			{
				yield return c;
			}

			listCoroutine.Clear ();

			// お知らせの表示
			StartCoroutine (PlayFlash (objHighScoreNews [_indexScoreRankNew], 0.15f, 0.0f, true));

			// 演出最後のちょっとだまターン
			yield return new WaitForSeconds (0.7f);

			// The flag is set before the movie starts, so the wait below holds until the movie's
			// "highScoreEnd" event sets it back to false.
			_islwfHighScoreBusy = true;
			_lwfHighScore.GotoAndPlayMovie("_root", 2, false);
			Predicate<bool> endCondition = delegate(bool value) { return value == true; };

			// After the movie ends, a left-click or tap anywhere (button 0 pressed on that frame)
			// moves on, with the OK sound.
			yield return new WaitWhile(() => endCondition(_islwfHighScoreBusy));
			// クリック待ち
			yield return new WaitWhile(() => !Input.GetMouseButtonDown(0));
			AudioManager.Play(SoundManager.SE_OK, -1);

		}
		
		// 報酬の演出開始
		yield return PlayAnimationReward();

		// Reward popups above run whether or not a new high score was set. This slide-out runs
		// only when the panel was actually shown.
		if (_isNewScore) 
		{
			List<Coroutine> listCoroutine = new List<Coroutine>();
			// Moves the whole panel 720 units to the left over 0.3 s while the background flash
			// runs alongside it.
			listCoroutine.Add(StartCoroutine(SimpleAnimation.Move(SimpleAnimation.EaseType.easeOutCubic, 
				this.gameObject.GetComponent<RectTransform>(), 
				0.3f, 
				new Vector3 (this.gameObject.GetComponent<RectTransform>().localPosition.x, this.gameObject.GetComponent<RectTransform>().localPosition.y, this.gameObject.GetComponent<RectTransform>().localPosition.z),
				new Vector3 (this.gameObject.GetComponent<RectTransform>().localPosition.x - 720, this.gameObject.GetComponent<RectTransform>().localPosition.y, this.gameObject.GetComponent<RectTransform>().localPosition.z), 0.0f)));
			// A phase of π/2 starts the sine partway along its curve, where alpha is already
			// falling, so the background fades out instead of in.
			listCoroutine.Add(StartCoroutine(PlayFlash (objBackground, 0.5f,Mathf.PI * 0.5f, false)));
			// Restores the particles turned off at the start of the effect.
			_getScore.epGauge.SetActiveParticle(true);

			foreach (Coroutine c in listCoroutine) 
			{
				yield return c;
			}
			listCoroutine.Clear ();
            SimpleAnimation.StopSEAll();
		}

		// ハイスコアの非表示
		objHighScore.SetActive (false);

	}

	/// <summary>
	/// 拡大延出
	/// </summary>
	/// <returns>The expand.</returns>
	/// <param name="obj">Object.</param>
	/// <param name="timeAnim">Time anim.</param>
	/// <param name="valueStart">Value start.</param>
	/// <param name="valueEnd">Value end.</param>
	/// <param name="delay">Delay.</param>
	private IEnumerator PlayExpand(GameObject obj, float timeAnim, float valueStart, float valueEnd, float delay = 0.0f)
	{
		// Scale is interpolated linearly and time is capped at timeAnim, so the last frame lands
		// exactly on valueEnd. With 0.2 s from 1.0 to 1.2, the scale at 0.1 s is 1.1.
		float time = 0.0f;
		bool isPlay = true;
		float scale = 0.0f;

		yield return new WaitForSeconds (delay);
		while (isPlay) 
		{
			time += Time.deltaTime;
			if (time > timeAnim) 
			{
				time = timeAnim;
				isPlay = false;
			}

			scale = valueStart+((valueEnd-valueStart) / timeAnim) * time;

			// Only x and y scale; the current z scale is kept.
			obj.GetComponent<RectTransform>().localScale = new Vector3 (scale, scale, obj.GetComponent<RectTransform>().localScale.z);

			yield return null;
		}
	}

	/// <summary>
	/// 点滅演出
	/// </summary>
	/// <returns>The flash.</returns>
	/// <param name="obj">演出オブジェクト</param>
	/// <param name="timeAnim">アニメーター時間</param>
	/// <param name="phaseDiff">巻回回転のリセット用</param>
	/// <param name="isRepaet">リセットするかとうか</param>
	private IEnumerator PlayFlash(GameObject obj, float timeAnim , float phaseDiff = 0.0f,bool isRepaet = true)
	{
		// A CanvasGroup is added when the object has none, so the flash always has an alpha to
		// drive.
		CanvasGroup canvasGroup = obj.GetComponent<CanvasGroup>();
		if (canvasGroup == null) 
		{
			canvasGroup = obj.AddComponent<CanvasGroup>();
		}

		float time = 0.0f;
		bool isPlay = true;
		float rad = 0.0f;

		// In repeat mode time keeps growing and the loop never ends, which is why the news flash
		// is started without anyone waiting for it. Without repeat, time is capped and the loop
		// ends on the frame that passes timeAnim.
		while (isPlay) 
		{
			time += Time.deltaTime;
			if (time > timeAnim) 
			{
				// 繰り返し演出でなければ再生終了
				if (!isRepaet) 
				{
					isPlay = false;
					time = timeAnim;
				}
			}

			// Alpha is sin(π/2·(t/timeAnim + phaseDiff)), so phaseDiff moves the curve in units of
			// a quarter cycle. With phase 0 a full cycle lasts 4·timeAnim, for example 0.6 s for
			// the 0.15 s news flash.
			rad = (float)(Mathf.PI / 2) * ((time / timeAnim) + phaseDiff);
			canvasGroup.alpha = Mathf.Sin (rad);

			yield return null;
		}

	}

	/// <summary>
	/// 変化する数演出
	/// </summary>
	/// <returns>The replace number.</returns>
	/// <param name="text">Text.</param>
	/// <param name="timeAnim">Time anim.</param>
	/// <param name="valueStart">Value start.</param>
	/// <param name="valueEnd">Value end.</param>
	/// <param name="delay">Delay.</param>
	private IEnumerator PlayReplaceNumber(Text text, float timeAnim, ulong valueStart, ulong valueEnd,float delay = 0.0f)
	{
		float time = 0.0f;
		bool isPlay = true;
		float rad = 0.0f;
		// The start value is shown during the delay so the row does not show an old or blank
		// number.
		text.text = valueStart.ToString ();
		yield return new WaitForSeconds (delay);
		while (isPlay) {
			// 時間更新
			time += Time.deltaTime;
			if (time > timeAnim) {
				isPlay = false;
				time = timeAnim;
			}

			// Y scale follows cos(2π·t/T): 1 at the start, −1 at the midpoint and back to 1 at the
			// end, so the text turns over once.
			rad = (2.0f * Mathf.PI) * (time / timeAnim);
			// 数が未変更でradianが3.14を超えた時は仕方ないので、0度に戻さないでここで止める。
			if (text.text != valueEnd.ToString () && rad > Mathf.PI) {
				// The text changes once the angle passes π, which is at half the duration (0.1 s
				// for 0.2 s). The check keeps ToString from being assigned again on every later
				// frame.
				text.text = valueEnd.ToString ();
			}
			// Because time is capped at timeAnim, the last frame uses cos(2π) = 1, so the row ends
			// at normal scale.
			text.GetComponent<RectTransform> ().localScale = new Vector3 (1.0f, Mathf.Cos (rad), 1.0f);

			yield return null;
		}
	}

	/// <summary>
	/// 報酬
	/// </summary>
	/// <returns>The animation reward.</returns>
	private IEnumerator PlayAnimationReward()
	{
        // Popup groups are walked in order. Groups with Count 0 are skipped, and each reward in
        // the other groups gets its own dialog using the group's title and message.
        if (Work.Result.Mode.Tm.EndMatch.RewardPopups.Count > 0)
        {            
            // 情報取得
            foreach (WorkData.Result.Common.RewardPopupWork rewards in Work.Result.Mode.Tm.EndMatch.RewardPopups)
            {
                // 報酬取得
                if (rewards.Count > 0)
                {
                    // 報酬ポップ
                    foreach (WorkData.Common.RewardWork reward in rewards.Rewards)
                    {
                        SingletonMonoBehaviour<DialogManager>.Instance.ShowItemGet(reward, WorkData.WorkUtil.GetDispStr(rewards.Message), WorkData.WorkUtil.GetDispStr(rewards.Title));
                        // 演出待ち
						Predicate<bool> endCondition = delegate(bool value) { return value == true; };
						// Waits until the dialog closes, so rewards appear one at a time and never
						// overlap.
						yield return new WaitWhile(() => endCondition(SingletonMonoBehaviour<DialogManager>.Instance.IsActive()));
                    }
                }
            }
        }
	}
	/// <summary>
	/// クリックボタンを押す処理
	/// </summary>
	public void OnClickButtonOK()
	{
		// Plays the OK sound only on the first press; later presses do nothing.
		if (!_isClickButtonOK) 
		{
			_isClickButtonOK = true;
			// サウンド
			AudioManager.Play(SoundManager.SE_OK, -1);
		}
	}
	/// <summary>
	/// 破棄処理
	/// </summary>
	public void Dispose()
	{
	}
}
//------------------------------

/// <summary>
/// EP
/// </summary>
public class TMMatchResultEPObj : TMObj, IDisposable
{
	public CanvasGroup canvasGroup;
	public GameObject objGetScore;
	public GameObject objHighScore;
	public TMMatchResultEPGetScoreObj getScore;
	/// <summary>
	/// Receives getScore in Init so it can reach that page's EP gauge.
	/// </summary>
	public TMMatchResultEPHighScoreObj highScore;
	//------------------
	public GameObject objButton;
	public Text textTitle;
	/// <summary>
	/// ボタンを押したのかどうかの状態を保持する。
	/// </summary>
	private bool _isClickButtonOK;

	/// <summary>
	/// 表示
	/// </summary>
	/// <returns>The init.</returns>
	public IEnumerator Init()
    {
		// Kept invisible until PlayAnimation so the sub-pages can prepare without being seen.
		canvasGroup.alpha = 0.0f;
		bool isFinal = false;
		// The title uses the final-results text when the current day is in the list of final days.
		if (TMDataManager.GetListDayFinal ().Contains (TMDataManager.work.Day)) {
			isFinal = true;

		}

		textTitle.text = TextResources.GetText (isFinal ? "TXT_TM__00343" : "TXT_TM__00291"); // TXT_TM__00291 = トーナメント結果 TXT_TM__00343 = トーナメント最終結果
         // GetScore表示
		yield return getScore.Init();

		// Runs after getScore.Init has finished, so the high-score page starts with a prepared
		// gained-score page.
		yield return highScore.Init(getScore);

		// All three parts stay hidden until PlayAnimation shows them in turn.
		TMDataManager.SetActive (ref objGetScore, false);
		TMDataManager.SetActive (ref objHighScore, false);
		TMDataManager.SetActive (ref objButton, false);
	}

	/// <summary>
	/// 演出
	/// </summary>
	/// <returns>The animation.</returns>
	public IEnumerator PlayAnimation()
	{
		canvasGroup.alpha = 1.0f;
		// パラパラ演出
		TMDataManager.SetActive (ref objGetScore, true);
		// The gained-score animation completes, then a 0.5 s pause, before the high-score page is
		// shown.
		yield return getScore.PlayAnimation();

		yield return new WaitForSeconds (0.5f);
		// ハイスコアアニメーション
		TMDataManager.SetActive (ref objHighScore, true);
		yield return highScore.PlayAnimation();

		TMDataManager.SetActive (ref objHighScore, false);
		yield return new WaitForSeconds (0.5f);
		// ボタン表示
		TMDataManager.SetActive (ref objButton, true);
		// クリック待ち
		Predicate<bool> endCondition = delegate(bool value) { return value == true; };
		// Waits for OnClickButtonOK. The flag is never cleared here, so once it is set, later
		// waits pass at once.
		yield return new WaitWhile(() => endCondition(_isClickButtonOK) == false);
		// 非表示
		TMDataManager.SetActive (ref objGetScore, false);
		TMDataManager.SetActive (ref objButton, false);

		canvasGroup.alpha = 0.0f;
	}

	/// <summary>
	/// ボタンが押された処理
	/// </summary>
	public void OnClickButtonOK()
	{
		// Unlike the high-score page, this sets the flag and plays the sound on every press.
		_isClickButtonOK = true;
		// サウンド
		AudioManager.Play(SoundManager.SE_OK, -1);

	}

	public void Dispose()
	{

	}
}

//------------------------------
// サポート

/// <summary>
/// TM:サポート追従処理
/// </summary>
public class TMMatchResultSupportObj : TMObj, IDisposable, SupportWindowPopup.ISupportWindowNotify



{
	/// <summary>
	/// サポートウインドウ表示用プレハブ
	/// </summary>
	SupportWindowPopup _supporterWindow;
	//---------------------------
	TextInfo.List _TextInfoList = null;
	/// <summary>
	/// Set by the window's OK notification; PlayAnimation waits on it.
	/// </summary>
	bool _isClickButtonOK;

	/// <summary>
	/// 通信処理中はtrueとなる状態管理フラグ
	/// </summary>
	private bool isRequestBusy = false;
	
	/// <summary>
	/// Builds the text lookup on first access and keeps it. The setter ignores any value given, and
	/// dispSupporterWindow reads the .str of these two entries.
	/// </summary>
	TextInfo.List _textInfoList
	{
		get
		{
			if( _TextInfoList == null )
			{
				_TextInfoList  = new TextInfo.List()
				{
					dic  = new Dictionary<string, TextInfo.Replace>()
					{
						{"TXT_SYS__OK", new TextInfo.Replace{ id = "TXT_SYS__OK", obj = null } },
						{"TXT_SL__00020", new TextInfo.Replace{ id = "TXT_SL__00020", obj = null } },
					}
				};
			}
			return _TextInfoList;
		}
		
		set { }
	}

	/// <summary>
	/// 初期化用関数
	/// </summary>
	public IEnumerator Init()
	{
        // Hidden until PlayAnimation finds a loaded window to show.
        this.gameObject.GetComponent<CanvasGroup>().alpha = 0;
		// 募集数0人以上有るかどうかを判定
		bool needsSupportDisp = false;
		// The window is needed only when suggestions exist. If the player already has supporter
		// data, at least one suggested user must be in SUPPORTER or NONE state; if the player has
		// none, any suggestion is enough.
		if (Work.Result.Mode.Tm.EndMatch.SupportSuggests.Count > 0 ) 
		{
			//----------------------------
			if ( Work.Mode.Supporter.SupportUserIds.Count > 0 || Work.Mode.Supporter.Users.Count > 0 ) 
			{
				foreach (WorkData.Common.OtherUserWork each in Work.Result.Mode.Tm.EndMatch.SupportSuggests) 
				{
					if (each.SupporterState == CSDEF.USER.SUPPORTER_STATE.SUPPORTER || each.SupporterState == CSDEF.USER.SUPPORTER_STATE.NONE)
					{
						needsSupportDisp = true;
						break;
					}
				}
			}
			//----------------------------

			else 
			{
				needsSupportDisp = true;
			}
		}

		if (needsSupportDisp) 
		{
			// When the load object or the prefab is null, _supporterWindow stays null and
			// PlayAnimation shows nothing.
			var asyncObj = AsBundleManager.LoadAssetAsync(
				TMDataManager.BUNDLE_PATH_MENU_COMMON,
				TMDataManager.ASSET_MENU_COMMON_SUPPORT_WINDOW,
				typeof(GameObject)
			);

			if (asyncObj != null) 
			{
				yield return StartCoroutine (asyncObj);

				var prefab = asyncObj.GetAsset<GameObject> ();
				if (prefab != null) 
				{   
					var obj = GameObject.Instantiate (prefab, this.gameObject.transform, false);
					obj.SetActive (true);
					// コンポーネント保存
					_supporterWindow = obj.GetComponent<SupportWindowPopup>();
				}
				// The bundle is unloaded once the instance has been created from the loaded
				// prefab.
				AsBundleManager.UnloadAssetBundle (TMDataManager.BUNDLE_PATH_MENU_COMMON);
			}
		}
	}

	/// <summary>
	/// アニメーション処理
	/// </summary>
	public IEnumerator PlayAnimation()
	{
		// Without a window, PlayAnimation only makes sure the panel is transparent and returns.
		if (_supporterWindow != null) 
		{
            this.gameObject.GetComponent<CanvasGroup>().alpha = 1;
			// 表示
			dispSupporterWindow ();
			// 見終わるまで待つ
			Predicate<bool> endCondition = delegate(bool value) { return value == true; };
			// Holds until the window's bottom button reports through OnWindowButtonClickedNotify.
			yield return new WaitWhile(() => endCondition(_isClickButtonOK) == false);
		}
        this.gameObject.GetComponent<CanvasGroup>().alpha = 0;
		yield return null;
	}

	/// <summary>
	/// ウインドウを表示する
	/// </summary>
	public void dispSupporterWindow()
	{
		// UI設定パラメーター
		SupportWindowPopup.DataParam setWindowParam = new SupportWindowPopup.DataParam();

        setWindowParam.plateMode = SupportWindowPopup.PlateMode.NonSupporter;         // サポーター未検討中ユーザーのフィルター設定
        setWindowParam.plateButtonMode   = SupportWindowPopup.ButtonMode.Support;  // どのボタン設定にするか
		setWindowParam.windowButtonLabel = _textInfoList.dic["TXT_SYS__OK"].str;          // ウインドウ下側のボタンのラベル（OK）
		setWindowParam.windowSize   = SupportWindowPopup.WindowSize.Small;   // トーナメントではウィンドウを小サイズ固定にする
		setWindowParam.windowTitleLabel = _textInfoList.dic["TXT_SL__00020"].str;   // ウインドウのタイトルラベル

		// トーナメントマッチ結果のサポート推奨ユーザーをパラメーターに格納する
		setWindowParam.otherUsers = Work.Result.Mode.Tm.EndMatch.SupportSuggests.DeepCopy();

        ///ウインドウ表示
        _supporterWindow.Open(this.gameObject, this.gameObject, setWindowParam);
	}

	/// <summary>
	/// ウインドウ閉じた時にコールバック処理
	/// </summary>
	void  SupportWindowPopup.ISupportWindowNotify.OnWindowButtonClickedNotify()
	{
		// The first press plays the sound and releases PlayAnimation; later presses are ignored.
		if (!_isClickButtonOK) 
		{
			// サウンド
			AudioManager.Play(SoundManager.SE_OK, -1);
			_isClickButtonOK = true;
		}
	}

	/// <summary>
	/// プレート上のサポートボタンが押された時にコールバックで呼ばれる通知メソッド
	/// </summary> 
	void SupportWindowPopup.ISupportWindowNotify.OnPlateButtonClickedNotify(ulong userId)
	{
		// Writes the chosen user id to the Unity log.
		Debug.Log(string.Format("指定ユーザー[{0}]に対するサポートボタンが押下された", userId));

        //-------------------------------
        AudioManager.Play(SoundManager.SE_OK, -1);
        // Each plate press starts a new request coroutine, and supportRequestProc drops the ones
        // that arrive while another is still running.
        base.StartCoroutine(supportRequestProc(userId));//追従処理
        //-------------------------------
	}

	/// <summary>
	/// サポートの追従処理
	/// </summary>
	private IEnumerator supportRequestProc(ulong userId)
	{
		// A press during a running request ends at once, so only one confirm dialog and one
		// support request run at a time.
		if (isRequestBusy)
		{
			yield break; 
		}
		isRequestBusy = true;
		// −1 marks that no choice has been made; the dialog callback replaces it with the pressed
		// button's id.
		int buttonId = -1;

		var userData = _supporterWindow.getUserDataParam (userId);
		//-------------------------------
		// 確認ウインドウ表示
		SingletonMonoBehaviour<DialogManager>.Instance.ShowSupportConfirm (userData, true, id => buttonId = id);

		yield return new WaitWhile(() => buttonId < 0);

		// ボタンIDが確定
		if (buttonId == (int)DialogManager.SupportConfirmButtonType.SUPPORT)
		{
			// サポート申請の送信と返信
			CommandResult resultCommand = null;
			// Sends the support request for this user and waits until the callback supplies a
			// result.
			Net.User.DoSupport doSupport = new Net.User.DoSupport(){UserId = userId};
			Net.WebApiManager.Request(doSupport, r => resultCommand = r, true);

			// 結果待ち
			yield return new WaitWhile(() => resultCommand == null);
            resultCommand = null;

			// 作成中のメッセージを表示
			MessageDialog.Option option = new MessageDialog.Option(MessageDialog.Option.Default){isTournament = true};
			// Shows a tournament-style message with only an OK button, waits until it closes, then
			// reloads that user's plate.
			SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(TextResources.GetText("TXT_SL__00043"),
				DialogManager.TemplateType.OkOnly,
				TextResources.GetText("TXT_SL__00042"),null,0,300,DialogManager.SizeType.Default,null,null,option);

			// 見終わるまで待つ
			yield return new WaitWhile(()=> SingletonMonoBehaviour<DialogManager>.Instance.IsActive() == true);

            // プレートのリロード
            _supporterWindow.RefleshPlate(userId);			
		}
        // リクエスト終了フラグをfalse
        isRequestBusy = false;
	}

	/// <summary>
	/// 破棄処理
	/// </summary>
	public void Dispose()
	{

	}
}

//----------------------------------------------------------------
// 基底
public class TMObj : MonoBehaviour
{
	/// <summary>
	/// Click state shared by the screens; subclasses may widen what counts as clicked.
	/// </summary>
	protected bool _isClick;
	/// <summary>
	/// Holds coroutines that are already running, so ParallelPrecess can wait for them as a group.
	/// </summary>
	protected List<Coroutine> _parallelProcessList = new List<Coroutine>();

	/// <summary>
	/// The coroutines were all started before this runs, so waiting on them in turn ends when the
	/// slowest one ends, not after the sum of their times. An empty list ends at once.
	/// </summary>
	protected IEnumerator ParallelPrecess()
	{
		if(_parallelProcessList.Count > 0)
		{
			foreach (Coroutine coroutine in _parallelProcessList)
			{
				yield return coroutine;
			}
		}
	}

	/// <summary>
	/// Repeats without end: waits while a dialog is open, then 1 s, then runs UpdateObj, until the
	/// coroutine is stopped.
	/// </summary>
	protected IEnumerator UpdateObjLoop()
	{
		while(true)
		{
			Predicate<bool> endCondition = delegate(bool value) { return value == true; };
			yield return new WaitWhile(() => endCondition(SingletonMonoBehaviour<DialogManager>.Instance.IsActive()));
			yield return new WaitForSeconds(1.0f);
			yield return StartCoroutine(UpdateObj());
		}
	}

	/// <summary>
	/// Default does nothing and yields once; subclasses override it with their refresh.
	/// </summary>
	public virtual IEnumerator UpdateObj()
	{
		yield return 0;
	}
    
    public virtual bool IsClick()
	{
        return _isClick;
	}

    public virtual void SetClickState(bool state)
	{
        _isClick = state;
	}
}
//----------------------------------------------------------------
/// TMトーナメント報酬TOP
public class TMRewardBaseObj : TMObj, IBackKeyMessage, IEventSystemHandler , IDisposable
{
	//------------------------
	public SnapScrollRect snap;
	public GameObject objContent;
	public GameObject objScrollView;
	public ButtonToggle buttonToggle;
	//------------------------
	public GameObject elementMain;
	public GameObject elementTitle;
	public GameObject elementItemLarge;
	public GameObject elementItemSmall;
	public GameObject elementItemMiddleEP;
	public GameObject elementItemMiddleCoin;
	//------------------------
	public TMRewardGachaObj gacha;
	public TMRewardRankingObj ranking;
	public TMRewardMatchObj match;
	public TMRewardGiftObj gift;
	public TMRewardEPObj ep;
	//------------------------
	private int _pageNum;
	/// <summary>
	/// True while Init runs; during that time OnClickButtonToggle changes the page without the
	/// switch sound.
	/// </summary>
	private bool _IsInit;
	//------------------------

	public IEnumerator Init()
	{
		_IsInit = true;
        // One page per child of the content object, which sets the snap page count.
        _pageNum = objContent.transform.gameObject.transform.childCount;

		// サイズ変更
		foreach (Transform each in objContent.transform)
		{
			// Each page is made as wide as the scroll view so that one snap shows exactly one
			// page.
			each.gameObject.GetComponent<RectTransform>().sizeDelta = 
				new Vector2(objScrollView.GetComponent<RectTransform>().rect.width, each.gameObject.GetComponent<RectTransform>().sizeDelta.y);
		}

		snap.MaxPageH = _pageNum;
		// Opens on the remembered page; Dispose resets that to GACHA.
		snap.SetPageIndexH ((int)TMDataManager.pageReward, true);
		buttonToggle.ChangeButton((int)TMDataManager.pageReward);
		// Keeps the toggle buttons in step when the player swipes between pages.
		snap.OnPageIndexChanged += OnPageIndexChanged;
		//-----------------

		// 各ページ初期化
		//　並列で初期化
		_parallelProcessList.Clear();
        // All five pages start loading at once, and ParallelPrecess waits until the slowest one is
        // done.
        _parallelProcessList.Add(StartCoroutine(gacha.Init()));
		_parallelProcessList.Add(StartCoroutine(ranking.Init()));
		_parallelProcessList.Add(StartCoroutine(match.Init()));
		_parallelProcessList.Add(StartCoroutine(gift.Init()));
		_parallelProcessList.Add(StartCoroutine(ep.Init()));

		yield return ParallelPrecess ();

		// ローディング終了後に親を非表示にする
		elementMain.SetActive(false);
		elementTitle.SetActive(false);
		elementItemLarge.SetActive(false);
		elementItemSmall.SetActive(false);
		elementItemMiddleEP.SetActive(false);
		elementItemMiddleCoin.SetActive(false);
		// Cleared last, so page changes from now on play the switch sound.
		_IsInit = false;
	}

	public void OnPageIndexChanged(int index)
	{
		buttonToggle.ChangeButton(index);
	}

	/// <summary>
	/// ボタンのスワップ
	/// </summary>
	public void OnClickButtonToggle()
	{
		if (!_IsInit) {
			AudioManager.Play (SoundManager.SE_SWITCH, -1);
		}

		// Moves the scroll to whichever page the toggle now marks as active.
		int page = buttonToggle.GetIndexActive();
		snap.SetPageIndexH(page);
	}

	/// <summary>
	///  Prev
	/// </summary>
	public void OnClickButtonBack()
	{
		// The first press locks clicks and requests the TMTop scene. While locked, presses only
		// play the NG sound; the lock is not released here.
		if (!IsClick()) 
		{
			SetClickState (true);
			AudioManager.Play (SoundManager.SE_CANCEL, -1);
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene (SceneManager.Action.Follow, "TMTop");
		}
		else
		{
			// サウンド
			AudioManager.Play(SoundManager.SE_NG, -1);
		}
	}

	/// <summary>
	/// バックキー
	/// </summary>
	void IBackKeyMessage.OnBackKeyRecieved()
	{
		// The device back key works the same as the on-screen back button.
		OnClickButtonBack();
	}
    //----------------------------------

    public override bool IsClick()
    {
        bool rewardTopClick = true;
        // Also counts as clicked whenever the gacha page reports a click, so back is blocked while
        // that page is busy.
        return _isClick || (gacha.IsClick() == rewardTopClick);
    }

	public override void SetClickState (bool state)
	{
		// The click lock is passed on to the gacha page so both hold the same state.
		base.SetClickState (state);
		gacha.SetClickState(state);
	}

    public void Dispose()
    {
        // Disposes the gacha and ranking pages and resets the remembered page, so the next visit
        // opens on GACHA.
        gacha.Dispose();
        ranking.Dispose();
		TMDataManager.pageReward = TMDataManager.PAGE_REWARD.GACHA;
    }
}
