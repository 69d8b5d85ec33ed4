/*
 * Shows the tournament result screen for the last daily result. Init reads the day, episode scores
 * and rank from TMDataManager.work.LastDailyResult, picks qualifiers or finals mode, fills the
 * texts, and then loads three things side by side: the champ object, the LWF animation for the
 * mode, and an optional reward-follow dialog. PlayAimation must run after Init, because it plays
 * the LWF objects that Init stores. It runs the champ animation, fades in the common UI and
 * tweens, plays the LWF, and shows reward dialogs one at a time. Then it enables the OK button and
 * records the day as displayed. LWF event handlers clear _isBusyLwf to end the waits in PlayLWF,
 * and the OK button leads through ButtonOK to ChangeSceneNext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using USnd;
using Ws;

public class TMDaysResultBaseObj : TMObj, IDisposable
{

	public GameObject objButtonOK;
	public GameObject objCommon;
	public GameObject objLwfQualifiers;
	public ParticleSystem particleSystemQualifiresL;
	public ParticleSystem particleSystemQualifiresR;
	public GameObject objLwfFinal;

	public GameObject objRank;
	public GameObject objRankFinal;
	public TMDaysResultChampObj champ;

	public Text textScore1st;
	public Text textScore2nd;
	public Text textScore3rd;
	public Text textScoreTotal;
	public Text textRank;
	public Text textRankFinal;
	public Text textTitle;
	public Text textRibbon;
	public Text textDialogWinnerName;
	public Image imageDialogWinnerEmblem;
	public Image imageDialogWinnerFlag;

	public TweenManager tweenManagerTitle;
	public TweenManager tweenManagerScore1st;
	public TweenManager tweenManagerScore2nd;
	public TweenManager tweenManagerScore3rd;
	public TweenManager tweenManagerScoreTotal;
	public TweenManager tweenManagerDialogWinner;

	private LWFObject _lwfQualifiers;
	private LWFObject _lwfFinal;

	/// <summary>
	/// Set to true by PlayLWF before a movie starts, and set back to false by the movie's
	/// "toFinalEnd" or "prizeEnd" event handler, which ends PlayLWF's wait.
	/// </summary>
	private bool _isBusyLwf = false;

	/// <summary>
	/// Stays at its default value when Init finds no result to display, and PlayAimation then skips
	/// straight to the next scene.
	/// </summary>
	private TMDataManager.MODE _mode;
	private uint _day = 0;
	private uint _score1st = 0;
	private uint _score2nd = 0;
	private uint _score3rd = 0;
	private ulong _scoreTotal = 0;
	private uint _rank = 0;
	private bool _isFinalist = false;
	private bool _isPreOpen = false;
	private List<TMDataManager.Reward> _rewardList = new List<TMDataManager.Reward>();

	/// <summary>
	/// Created only by SetRewardFollow, when the rank falls inside a follower reward range; it
	/// stays null otherwise, and PlayRewardFollow and Dispose check for that.
	/// </summary>
	private GameObject _dialogRewardFollowObj = null;
	private TMDialogRewardFollowObj _dialogRewardFollow = null;
	
	private Ws.TextInfo.List _TextInfoList;
	/// <summary>
	/// Builds the table of text ids on first use, each with a null replacement object; SetArgs and
	/// the .str reads in SetText work on these entries, and the setter ignores assignments, so the
	/// lazily built list is kept.
	/// </summary>
	private Ws.TextInfo.List _textInfoList
	{
		get{
			if (_TextInfoList==null){_TextInfoList=new Ws.TextInfo.List(){
						dic = new Dictionary<string, Ws.TextInfo.Replace>()
						{
							{"TXT_TM__00193", new Ws.TextInfo.Replace(){id = "TXT_TM__00193",obj=null}},
							{"TXT_TM__00182", new Ws.TextInfo.Replace(){id = "TXT_TM__00182",obj=null}},
							{"TXT_TM__00185", new Ws.TextInfo.Replace(){id = "TXT_TM__00185",obj=null}},
							{"TXT_TM__00191", new Ws.TextInfo.Replace(){id = "TXT_TM__00191",obj=null}},
							{"TXT_TM__00051", new Ws.TextInfo.Replace(){id = "TXT_TM__00051",obj=null}},
							{"TXT_TM__00126", new Ws.TextInfo.Replace(){id = "TXT_TM__00126",obj=null}},
							{"TXT_TM__00127", new Ws.TextInfo.Replace(){id = "TXT_TM__00127",obj=null}}
						}
					};}
			return _TextInfoList;
		}
		set{}
	}

	/// <summary>
	/// Makes the first "prizeEnd" event move the rank objects down and start the winner dialog
	/// tween just once, even if the event fires again.
	/// </summary>
	private bool _isCalled = false;

	/// <summary>
	/// Makes OnClickButtonOK act only on the first click.
	/// </summary>
	private bool _isClickButtonOK = false;

	/// <summary>
	/// Hides the common UI and the OK button until PlayAimation reveals them, then fills the fields
	/// and runs the loaders that PlayAimation depends on.
	/// </summary>
	public IEnumerator Init()
	{

		objCommon.GetComponent<CanvasGroup>().alpha = 0.0f;
		TMDataManager.SetActive(ref objButtonOK, false);

		// The fields are filled only when the result should be displayed and exists; otherwise the
		// scores and rank stay 0 and the mode keeps its default.
		if (TMDataManager.NeedsDispDaysResult() && TMDataManager.work.LastDailyResult.Exists())
		{
			_day = TMDataManager.work.LastDailyResult.Day;
			// Entries 1 to 3 fill the three score texts, while the total on the next lines sums
			// every entry of EpHiScores, index 0 included.
			_score1st = TMDataManager.work.LastDailyResult.EpHiScores[1].Value;
			_score2nd = TMDataManager.work.LastDailyResult.EpHiScores[2].Value;
			_score3rd = TMDataManager.work.LastDailyResult.EpHiScores[3].Value;
			_scoreTotal = (ulong)TMDataManager.work.LastDailyResult.EpHiScores.Sum(ep => ep.Value);
			_rank = TMDataManager.work.LastDailyResult.Rank;
			_mode = TMDataManager.MODE.QUALIFIERS;
			// Finals mode applies only when the server reports FINALS_END and the result's day
			// equals the first entry of the final day list; in that case _isFinalist stays false.
			if (TMDataManager.GetStateServer() == TMDataManager.STATE.FINALS_END && TMDataManager.work.LastDailyResult.Day == TMDataManager.GetListDayFinal()[0])
			{
				_mode = TMDataManager.MODE.FINALS;
			}
			else
			{
				// The border is inclusive: with a border rank of 100, rank 100 is a finalist and
				// rank 101 is not.
				_isFinalist = _rank <= TMDataManager.GetBorderRank(_day) ? true : false;
			}
			_isPreOpen = TMDataManager.work.IsPreOpen;
		}

		SetText();

		// The three coroutines are all started before the wait, so they load side by side; Init
		// then yields on ParallelPrecess over this list.
		_parallelProcessList.Clear();
		_parallelProcessList.Add(StartCoroutine(champ.Init()));
		_parallelProcessList.Add(StartCoroutine(SetLwf()));
		_parallelProcessList.Add(StartCoroutine(SetRewardFollow()));
		yield return StartCoroutine(ParallelPrecess());

	}

	/// <summary>
	/// Sets the title, scores, rank and ribbon texts; the rank and ribbon objects themselves are
	/// shown later by the LWF event handlers.
	/// </summary>
	private void SetText()
	{

		switch (_mode)
		{
			case TMDataManager.MODE.QUALIFIERS:

				// Fills the day number into the title's text entry before it is read.
				_textInfoList.SetArgs("TXT_TM__00193", _day);
				textTitle.text = _textInfoList.dic["TXT_TM__00193"].str;
				break;

			case TMDataManager.MODE.FINALS:

				textTitle.text = _textInfoList.dic["TXT_TM__00182"].str;
				break;
		}

		textScore1st.text = _score1st.ToString();
		textScore2nd.text = _score2nd.ToString();
		textScore3rd.text = _score3rd.ToString();
		textScoreTotal.text = _scoreTotal.ToString();
		textRank.text = _rank.ToString();
		textRankFinal.text = _rank.ToString();

		// The scale depends only on the number of digits in the rank. Both rank texts use
		// textRank's current z scale.
		float scale = GetRankScale(_rank.ToString());
		textRank.transform.gameObject.GetComponent<RectTransform>().localScale = new Vector3(scale, scale, textRank.transform.gameObject.GetComponent<RectTransform>().localScale.z);
		textRankFinal.transform.gameObject.GetComponent<RectTransform>().localScale = new Vector3(scale, scale, textRank.transform.gameObject.GetComponent<RectTransform>().localScale.z);

		// Both modes hide the final rank here; the finals "prizeEnd" handler shows it once the
		// prize animation ends.
		switch (_mode)
		{
			case TMDataManager.MODE.QUALIFIERS:

				textRibbon.text = _isFinalist ? _textInfoList.dic["TXT_TM__00185"].str : _textInfoList.dic["TXT_TM__00191"].str;
				objRankFinal.SetActive(false);
				textRankFinal.transform.gameObject.SetActive(false);
				break;

			case TMDataManager.MODE.FINALS:

				textRibbon.text = string.Empty;
				objRankFinal.SetActive(false);
				textRankFinal.transform.gameObject.SetActive(false);
				break;

			default:

				textRibbon.text = string.Empty;
				objRankFinal.SetActive(false);
				textRankFinal.transform.gameObject.SetActive(false);
				break;
		}

	}

	/// <summary>
	/// Walks dicRankScaleResult in its enumeration order and keeps the value of the last key that
	/// is at most the text length, stopping at the first larger key. With keys {1:1.0, 3:0.8,
	/// 5:0.6}, a rank of "1234" (length 4) gives 0.8. If no key fits, the result is 1.
	/// </summary>
	private float GetRankScale(string text)
	{
		float ret = 1f;
		int count = text.Length;

		foreach (KeyValuePair<int, float> pair in TMDataManager.dicRankScaleResult)
		{
			if (pair.Key <= count)
			{
				ret = pair.Value;
			}
			else
			{
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// Only the matching mode builds its LWF; in any other mode both LWF fields stay null.
	/// </summary>
	private IEnumerator SetLwf()
	{

		switch (_mode)
		{
			case TMDataManager.MODE.QUALIFIERS:

				yield return SetLwfQualifiers();
				break;

			case TMDataManager.MODE.FINALS:

				yield return SetLwfFinals();
				yield return SetDialogWinner();
				break;
		}

	}

	/// <summary>
	/// Hides the rank and ribbon so that the "toFinalNum" and "toFinalTxt" events can reveal them
	/// in step with the animation.
	/// </summary>
	private IEnumerator SetLwfQualifiers()
	{

		objRank.SetActive(false);
		textRank.transform.gameObject.SetActive(false);
		textRibbon.transform.gameObject.SetActive(false);

		// The asset pair differs for finalists and non-finalists, and the same _isFinalist flag
		// decides the music, particles and sounds inside the handlers.
		LWFLoader.CreateLWF(objLwfQualifiers.GetComponent<RectTransform>(), TMDataManager.BUNDLE_PATH_TM_BASE, _isFinalist ? "Match_ani_champ_tofinal_lwf" : "Match_ani_champ_notfinal_lwf",_isFinalist ? "Match_ani_champ_tofinal_info" : "Match_ani_champ_notfinal_info", 0, null, delegate(int id, LWFObject obj)
		{

			_lwfQualifiers = obj;

			obj.lwf.AddEventHandler("toFinalStrt", delegate (LWF.Movie match, LWF.Button b) { if (_isFinalist) SoundManager.PlayBgm(SoundManager.BGM_TYPE.TMFinalist); });
			obj.lwf.AddEventHandler("toFinalFlash", delegate (LWF.Movie match, LWF.Button b) { AudioManager.Play(SoundManager.SE_GC_FLASH1); });
			// Reveals the rank number; finalists get the side particles, and others get a hit
			// sound instead.
			obj.lwf.AddEventHandler("toFinalNum", delegate (LWF.Movie match, LWF.Button b) {

				objRank.SetActive(true);
				textRank.transform.gameObject.SetActive(true);

				if (_isFinalist)
				{
					particleSystemQualifiresL.Play();
					particleSystemQualifiresR.Play();
				}
				else
				{
					AudioManager.Play(SoundManager.SE_RTG_RANK_HIT01);
				}


			});
			// Stops the particles started at "toFinalNum" and shows the ribbon text set in
			// SetText.
			obj.lwf.AddEventHandler("toFinalTxt", delegate (LWF.Movie match, LWF.Button b) {
				
				if (_isFinalist)
				{
					AudioManager.Play(SoundManager.SE_RTG_RANK_HIT01);
				}
				else
				{
					AudioManager.Play(SoundManager.SE_RM_CHALLENGE_FAIL01);
				}


				particleSystemQualifiresL.Stop();
				particleSystemQualifiresR.Stop();

				textRibbon.transform.gameObject.SetActive(true);

			});
			obj.lwf.AddEventHandler("toFinalRibbon", delegate (LWF.Movie match, LWF.Button b) { AudioManager.Play(SoundManager.SE_RTG_RANK_FLASH01); });
			// The end event releases the wait in PlayLWF.
			obj.lwf.AddEventHandler("toFinalEnd", delegate (LWF.Movie match, LWF.Button b) { _isBusyLwf = false; });

		});

		// The loader reports the object through the callback, so the coroutine waits until that
		// callback has stored it.
		yield return new WaitWhile(() => { return _lwfQualifiers == null; });

		// Holds the movie on frame 1 until PlayLWF plays it from frame 2.
		_lwfQualifiers.GotoAndStopMovie("_root", 1);

	}

	private IEnumerator SetLwfFinals()
	{
		objRank.SetActive(false);
		textRank.transform.gameObject.SetActive(false);
		textRibbon.transform.gameObject.SetActive(false);

		uint tmId = 0;
		uint tmNo = 0;
		Ws.TextureLoader.TrophyIconAgent.TYPE_ITEM typeItem = Ws.TextureLoader.TrophyIconAgent.TYPE_ITEM.MEDAL;

		tmId = TMDataManager.work.TmId;
		tmNo = TMDataManager.work.TmNo;
		// The item type comes from the tournament id, number and rank, and it picks both the
		// textures and the "prizeOpen" sound.
		typeItem = TMDataManager.GetTrophyIconTypeItem(tmId, tmNo, _rank);

		Texture2D loadTextureItem = null;
		Texture2D loadTextureAnim = null;

		bool isLoadEnd = false;
		// Runs the two texture loads one after the other, reusing the isLoadEnd flag; it is reset
		// before the second request so that the second wait does not end at once.
		Ws.TextureLoader.TrophyIconAgent.Exec(delegate (Texture2D tex) { loadTextureItem = tex; isLoadEnd = true; }, tmId, tmNo, typeItem, Ws.TextureLoader.TrophyIconAgent.TYPE_IMAGE.PHOTO);
		yield return new WaitWhile(() => { return isLoadEnd != true; });

		isLoadEnd = false;
		Ws.TextureLoader.TrophyIconAgent.Exec(delegate (Texture2D tex) { loadTextureAnim = tex; isLoadEnd = true; }, tmId, tmNo, typeItem, Ws.TextureLoader.TrophyIconAgent.TYPE_IMAGE.ANIM);
		yield return new WaitWhile(() => { return isLoadEnd != true; });



		// Before the movie is built, the texture callback swaps in the two loaded textures under
		// the names "trophy0" and "Match_ani_tour_prize01_trophy".
		LWFLoader.CreateLWF(objLwfFinal.GetComponent<RectTransform>(), TMDataManager.BUNDLE_PATH_TM_SUB, "Match_ani_tour_prize01_lwf", "Match_ani_tour_prize01_info", 0, delegate (int id, Dictionary<string, Texture2D> texDic)
		{
			texDic["trophy0"] = loadTextureItem;
			texDic["Match_ani_tour_prize01_trophy"] = loadTextureAnim;
		}, delegate (int id, LWFObject obj) {

			_lwfFinal = obj;

			obj.lwf.AddEventHandler("prizeStrt", delegate (LWF.Movie match, LWF.Button b) { });
			obj.lwf.AddEventHandler("spotStrt", delegate (LWF.Movie match, LWF.Button b) { AudioManager.Play(SoundManager.SE_TM_DRUM_ROLL01);  });
			obj.lwf.AddEventHandler("drumStrt", delegate (LWF.Movie match, LWF.Button b) { AudioManager.Play(SoundManager.SE_GC_FLASH1); });
			obj.lwf.AddEventHandler("drumEnd", delegate (LWF.Movie match, LWF.Button b) { });
			obj.lwf.AddEventHandler("prizeRank", delegate (LWF.Movie match, LWF.Button b) { AudioManager.Play(SoundManager.SE_GC_MOVE1); });
			obj.lwf.AddEventHandler("prizeOpen", delegate (LWF.Movie match, LWF.Button b)
			{

				switch (typeItem)
				{
					case Ws.TextureLoader.TrophyIconAgent.TYPE_ITEM.TROPHY:

						AudioManager.Play(SoundManager.SE_LB_SENSE);
						break;

					case Ws.TextureLoader.TrophyIconAgent.TYPE_ITEM.SHIELD:

						AudioManager.Play(SoundManager.SE_GC_ITEM_GET1);
						break;

					case Ws.TextureLoader.TrophyIconAgent.TYPE_ITEM.MEDAL:

						AudioManager.Play(SoundManager.SE_GAME_CLEAR);
						break;
				}

			});
			// Shows the final rank each time it fires. On the first call only, it moves objRank
			// and textRank's RectTransform down by 40 units and starts the winner dialog tween,
			// then shows the rank and clears the busy flag.
			obj.lwf.AddEventHandler("prizeEnd", delegate (LWF.Movie match, LWF.Button b) {

				objRankFinal.SetActive(true);
				textRankFinal.transform.gameObject.SetActive(true);

				if (!_isCalled)
				{

					_isCalled = true;

					RectTransform rtrRank = objRank.GetComponent<RectTransform>();
					rtrRank.localPosition = rtrRank.localPosition + new Vector3(0, -40.0f, 0);

					RectTransform rtrRankFinal = textRank.transform.gameObject.GetComponent<RectTransform>();
					rtrRankFinal.localPosition = rtrRankFinal.localPosition + new Vector3(0, -40.0f, 0);


					tweenManagerDialogWinner.Run();

				}

				objRank.SetActive(true);
				textRank.transform.gameObject.SetActive(true);

				_isBusyLwf = false;

			});


		});

		yield return new WaitWhile(() => { return _lwfFinal == null; });

		// Holds the movie on frame 1 and hides its object; PlayLWF activates it after a one-second
		// delay and plays it from frame 2.
		_lwfFinal.GotoAndStopMovie("_root", 1);

		objLwfFinal.SetActive(false);

	}

	/// <summary>
	/// Fills the winner dialog with the user's team name, emblem and square flag, loading each
	/// sprite in turn and waiting for its callback.
	/// </summary>
	private IEnumerator SetDialogWinner()
	{

		if (_mode == TMDataManager.MODE.FINALS)
		{

			textDialogWinnerName.text = Ws.WorkData.Work.User.Team.TeamName;

			Sprite loadSpriteEmblem = null;
			bool isLoadEnd = false;
			Ws.TextureLoader.EmblemAgent.ExecSprite(delegate (Sprite tex) { loadSpriteEmblem = tex; isLoadEnd = true; }, Ws.WorkData.Work.User.Team.EmblemId);
			yield return new WaitWhile(() => { return isLoadEnd != true; });
			imageDialogWinnerEmblem.sprite = loadSpriteEmblem;

			Sprite loadSpriteFlag = null;
			isLoadEnd = false;
			Ws.TextureLoader.FlagIconAgent.ExecSprite(delegate (Sprite tex) { loadSpriteFlag = tex; isLoadEnd = true; }, Ws.WorkData.Work.User.Team.CountryId, CSDEF.OPTION.FLAGTYPE.SQUARE);
			yield return new WaitWhile(() => { return isLoadEnd != true; });
			imageDialogWinnerFlag.sprite = loadSpriteFlag;

		}

	}

	/// <summary>
	/// The dialog is loaded only when the result exists, the server is in FINALS_END, and the rank
	/// lies inside some follower reward's inclusive range; for example, a range of 1 to 10 matches
	/// rank 10.
	/// </summary>
	public IEnumerator SetRewardFollow()
	{

		bool isExist = false;
		if (TMDataManager.work.LastDailyResult.Exists() && TMDataManager.GetStateServer() == TMDataManager.STATE.FINALS_END)
		{

			List<TMDataManager.RewardInfo> rewards = TMDataManager.GetRewardFollower();

			foreach (TMDataManager.RewardInfo info in rewards)
			{

				if (info.rangeStart <= TMDataManager.work.LastDailyResult.Rank && TMDataManager.work.LastDailyResult.Rank <= info.rangeEnd)
				{
					isExist = true;
					break;
				}

			}

		}

		if (isExist)
		{

			AssetBundles.AssetBundleLoadAssetOperation asyncObj = Ws.AsBundleManager.LoadAssetAsync(TMDataManager.BUNDLE_PATH_TM_BASE, TMDataManager.ASSET_TM_DIALOG_REWARD_FOLLOW, typeof(GameObject));

			if (asyncObj != null)
			{
				yield return asyncObj;

				GameObject prefab = asyncObj.GetAsset<GameObject>();

				if (prefab != null)
				{
					// The CanvasGroup is added to the loaded prefab, and its alpha is set to 0
					// before instantiating, so the copy starts invisible while its Init runs; it
					// is made visible afterward.
					if (!prefab.GetComponent<CanvasGroup>())
					{
						prefab.AddComponent<CanvasGroup>();
					}
					prefab.GetComponent<CanvasGroup>().alpha = 0.0f;
					_dialogRewardFollowObj = Instantiate(prefab, transform, false) as GameObject;
					_dialogRewardFollow = _dialogRewardFollowObj.GetComponent<TMDialogRewardFollowObj>();


					if (_dialogRewardFollow != null)
					{
						yield return StartCoroutine(_dialogRewardFollow.Init());
					}
					_dialogRewardFollowObj.GetComponent<CanvasGroup>().alpha = 1.0f;
				}
				// The bundle is unloaded once the copy exists, and only when the load request was
				// returned.
				Ws.AsBundleManager.UnloadAssetBundle(TMDataManager.BUNDLE_PATH_TM_BASE);
			}
		}
	}


    /// <summary>
    /// Called after Init. It plays each stage in order and waits for it to finish, so the rewards
    /// appear only after the LWF is done.
    /// </summary>
    public IEnumerator PlayAimation()
    {

        yield return champ.PlayAnimation();

        if (_mode != TMDataManager.MODE.NONE)
        {

            objCommon.GetComponent<CanvasGroup>().alpha = 1.0f;

            tweenManagerTitle.Run();
            tweenManagerScore1st.Run();
            tweenManagerScore2nd.Run();
            tweenManagerScore3rd.Run();
            tweenManagerScoreTotal.Run();

            // All five tweens were started together, so waiting on them one by one takes as long
            // as the longest.
            yield return new WaitWhile(() => { return tweenManagerTitle.bMoving == true; });
            yield return new WaitWhile(() => { return tweenManagerScore1st.bMoving == true; });
            yield return new WaitWhile(() => { return tweenManagerScore2nd.bMoving == true; });
            yield return new WaitWhile(() => { return tweenManagerScore3rd.bMoving == true; });
            yield return new WaitWhile(() => { return tweenManagerScoreTotal.bMoving == true; });

            yield return PlayLWF();

            yield return StartCoroutine(PlayRewardRank());

            // The follow dialog is skipped when the tournament is in pre-open.
            if (!_isPreOpen)
            {
                yield return StartCoroutine(PlayRewardFollow());
            }


            TMDataManager.SetActive(ref objButtonOK, true);
            // Records the day as displayed and only then enables the OK button.
            TMDataManager.SaveDispDayResult(TMDataManager.work.LastDailyResult.Day, true);

        }
        else
        {
            // There is no result to show, so the screen moves straight on.
            ChangeSceneNext();
        }


    }

    public IEnumerator PlayLWF()
	{

		// The flag must be set before the movie plays, because its end event handler is what
		// clears it.
		_isBusyLwf = true;

		switch (_mode)
		{
			case TMDataManager.MODE.QUALIFIERS:

				_lwfQualifiers.GotoAndPlayMovie("_root", 2);
				yield return new WaitWhile(() => { return _isBusyLwf == true; });
				break;

			case TMDataManager.MODE.FINALS:

				// Finals wait one second, play the prize movie, and then wait for the winner
				// dialog tween, the end of the movie, and a left mouse press; after that the final
				// rank, the movie and the dialog are hidden.
				yield return new WaitForSeconds(1.0f);
 				objLwfFinal.SetActive(true);
				_lwfFinal.GotoAndPlayMovie("_root", 2);
				yield return new WaitWhile(() => { return tweenManagerDialogWinner.bMoving == true; });
				yield return new WaitWhile(() => { return _isBusyLwf == true; });
				yield return new WaitWhile(() => { return (Input.GetMouseButtonDown(0) == false); });

				objRankFinal.SetActive(false);
				textRankFinal.transform.gameObject.SetActive(false);

				objLwfFinal.SetActive(false);
				tweenManagerDialogWinner.transform.gameObject.SetActive(false);


                break;
		}

	}


    /// <summary>
    /// Shows one item-get dialog for each reward in each reward group, with the group's display
    /// title, and waits until DialogManager is no longer active before showing the next.
    /// </summary>
    public IEnumerator PlayRewardRank()
    {
        if (TMDataManager.work.LastDailyResult.Rewards.Exists() && TMDataManager.work.LastDailyResult.Rewards.Count > 0)
        {
            yield return new WaitForSeconds(1.0f);

            foreach (var reward in TMDataManager.work.LastDailyResult.Rewards)
            {
                if (reward.Rewards.Count > 0)
                {
                    WSCCommon common = new WSCCommon();
                    foreach (var r in reward.Rewards)
                    {
                        SingletonMonoBehaviour<DialogManager>.Instance.ShowItemGet(r, common.GetRewardName(r.RewardCat1, r.RewardCat2, r.RewardCat3, r.RewardValue, 0), Ws.WorkData.WorkUtil.GetDispStr(reward.Title));
                        yield return new WaitWhile(() => { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive() == true; });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens the follow dialog and waits until its object is no longer active in the hierarchy.
    /// </summary>
    public IEnumerator PlayRewardFollow()
    {
        if (_dialogRewardFollow != null)
        {
            yield return StartCoroutine(_dialogRewardFollow.Open(true, true));
            yield return new WaitWhile(() => { return _dialogRewardFollowObj.activeInHierarchy == true; });
        }
    }

    /// <summary>
    /// After the first click, later clicks are ignored, and repeat input on the button is turned
    /// off.
    /// </summary>
    public void OnClickButtonOK()
	{

		if (_isClickButtonOK == false)
		{

			_isClickButtonOK = true;

			objButtonOK.GetComponent<ButtonAction>().SetEnableRepeat(false);
			AudioManager.Play(SoundManager.SE_OK);
			StartCoroutine(ButtonOK());

		}

	}


	private IEnumerator ButtonOK()
	{

		// The gacha notice appears only for qualifier finalists outside pre-open; the code waits
		// for it to finish loading and then until it closes.
		if (_mode == TMDataManager.MODE.QUALIFIERS && _isFinalist && !_isPreOpen)
		{

			SingletonMonoBehaviour<DialogManager>.Instance.ShowDialogTMGachaNotice();
			yield return new WaitWhile(() => { return SingletonMonoBehaviour<DialogManager>.Instance.IsLoading() == true; });
			yield return new WaitWhile(() => { return SingletonMonoBehaviour<DialogManager>.Instance.IsActiveDeplicate(DialogManager.TYPE_DEPLICATE.TMDialogGachaNotice) == true; });

		}

		ChangeSceneNext();

	}

	/// <summary>
	/// Goes to "TMReward" only when the server is in FINALS_END, the user has not run the gacha,
	/// the gacha level is not 0, and the tournament is not in pre-open. Every other case goes to
	/// "TMTop".
	/// </summary>
	private void ChangeSceneNext()
	{
		if (TMDataManager.GetStateServer() == TMDataManager.STATE.FINALS_END && !TMDataManager.work.User.IsGachaExecuted && TMDataManager.work.User.CurrentGachaLevel != 0)
		{
			if (TMDataManager.work.IsPreOpen)
			{
				SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Follow, "TMTop");
			}
			else
			{
				SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Follow, "TMReward");
			}
		}
		else
		{
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Follow, "TMTop");
		}
	}

	/// <summary>
	/// Deletes the follow dialog only if SetRewardFollow created one.
	/// </summary>
	public void Dispose()
	{
		if (_dialogRewardFollow != null)
		{
			_dialogRewardFollow.Delete();
		}
	}
}
