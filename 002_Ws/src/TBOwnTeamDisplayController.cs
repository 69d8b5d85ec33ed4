/*
 * Scene controller for the own-team display. Start marks the scene as loading, then finds or loads
 * the TBOwnTeamDisplayBaseObj. It fills WorkData from the current match result, or from random
 * dummy data when no result exists, and then calls Setup. Once the appear transition ends,
 * actionBaseProc plays the card animation. It then holds for five seconds and requests the match
 * or reward scene. In dummy mode it instead waits for touches and goes back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ws;

/// <summary>
/// メインは制限時間付きのコントローラー.
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class TBOwnTeamDisplayController : MonoBehaviour, ISceneInfo.BackKey
{
    [SerializeField]
    GameObject _root;

    //
    TransitionLeader _leader;
    TBOwnTeamDisplayBaseObj _base;
    //
    TBOwnTeamDisplay.WorkData _data = new TBOwnTeamDisplay.WorkData();
    /// <summary>
    /// Set when dummy data is used. It makes actionBaseProc wait for touches and return to the
    /// previous scene.
    /// </summary>
    bool _isDebug;

	//======================================================================
	// ISceneInfo.BackKey.
	//======================================================================
	bool ISceneInfo.BackKey.Enable()
	{
		// The back key is disabled on this screen.
		return false;
	}
    //==================================================
    // local.
    //==================================================
    /// <summary>
    /// 初期化.
    /// </summary>
    void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    /// <summary>
    /// ダミー情報の登録.
    /// </summary>
    void setDummyData(TBOwnTeamDisplay.WorkData data)
    {
		data.cardList.Clear();
        data.teamName = "チームほげほげ";
        data.teamEmblemId = 4001;
        // The integer overload of Random.Range excludes its upper bound, so formId is 1 or 2.
        uint formId = (uint)UnityEngine.Random.Range(1, 3);
        data.formationId = formId;
        //
        data.dispCaution = (UnityEngine.Random.Range(0, 100) < 50);
        // Eleven distinct values from 1 to 11 serve as both card seed and posIndex, so every slot
        // is filled once, in shuffled order.
        uint[] work = new uint[11];
        for(int i = 0; i < work.Length; ++i)
        {
        	work[i] = (uint)(i + 1);
        }
        // startIdx runs from 0 to 10 and picks which position in the shuffled order becomes the
        // own card.
        int startIdx = UnityEngine.Random.Range(0, work.Length);
        int check = 0;
        foreach(uint cardId in work.Shuffle())
        {
            TBOwnTeamDisplay.CardElm elm = new TBOwnTeamDisplay.CardElm();
            elm.isMine = (check == startIdx);
            // For example, posIndex 3 gives cardId 44.
            elm.cardId = (uint)cardId * 1 + 41;
            elm.epLv = (uint)UnityEngine.Random.Range(0, 5);
            elm.posIndex = cardId;
            // The name follows list order, not posIndex. The sixth card is "Dummy-05".
            elm.userName = string.Format("Dummy-{0:d2}", check);
            //リストに追加.
            data.cardList.Add(elm);
            ++check;
        }
    }
    /// <summary>
    /// ローカルデータ更新.
    /// </summary>
    void setLocalData(TBOwnTeamDisplay.WorkData data)
    {
    	// ダミー条件.
    	if(!WorkData.Work.Result.StartMatch.Exists())
    	{
    		_isDebug = true;
	        // Fills the _data field rather than the parameter. Start passes _data, so both refer
	        // to the same object.
	        setDummyData(_data);
	        return;
    	}
    	_isDebug = false;
		data.cardList.Clear();
		WorkData.Result.StartMatch.StartMatchWork matchWork	= WorkData.Work.Result.StartMatch;
		// The own side is the home team or the away team, chosen by IsHome.
		WorkData.Result.StartMatch.MatchTeamWork teamWork	= (matchWork.IsHome ? matchWork.HomeTeam : matchWork.AwayTeam);
		//
		data.teamName = teamWork.TeamName;
		data.teamEmblemId = teamWork.EmblemId;
		data.formationId = teamWork.FormationId;
		bool isCaution = false;
		//
		foreach(WorkData.Result.StartMatch.MatchCardWork work in teamWork.Cards)
		{
			TBOwnTeamDisplay.CardElm elm = new TBOwnTeamDisplay.CardElm();
			elm.cardId = work.Card.CardId;
			elm.isKira = work.Card.IsKira;
			elm.epLv = work.Card.EpLevel;
			elm.posIndex = work.PosIndex;
			// A card without a user keeps isMine false and userName null, and it turns on the
			// caution text.
			if(work.User.Exists())
			{
				elm.isMine = (work.User.UserId == WorkData.Work.User.UserId);
				elm.userName = work.User.TeamName;
			}
			else
			{
				isCaution = true;
			}
			//リストに追加.
			data.cardList.Add(elm);
		}
		data.dispCaution = isCaution;
    }
    
    //==================================================
    // unity.
    //==================================================
    /// <summary>
    /// Start.
    /// </summary>
    IEnumerator Start()
    {
        // Loading stays true until Setup has run.
        _leader.IsLoading = true;
        // An instance already under _root is used as is. Otherwise the prefab is loaded from the
        // asset bundle and instantiated under _root.
        TBOwnTeamDisplayBaseObj testBase = _root.GetComponentInChildren<TBOwnTeamDisplayBaseObj>();
        if(testBase != null)
        {
            _base = testBase;
        }
        else
        {
            var request = AsBundleManager.LoadAssetAsync("ws/menu/match/tb/menu_match_tb_eleven_match", ""+typeof(TBOwnTeamDisplayBaseObj), typeof(GameObject));
            yield return request;
            GameObject prefab = request.GetAsset<GameObject>();
            GameObject go = UnityEngine.Object.Instantiate(prefab, this._root.transform, false);
            _base = go.GetComponent<TBOwnTeamDisplayBaseObj>();
            // The bundle is unloaded only after the instance has been created from the prefab.
            AsBundleManager.UnloadAssetBundle("ws/menu/match/tb/menu_match_tb_eleven_match");
        }
        // Setup reads _data, so it must be filled first.
        setLocalData(_data);
        _base.Setup(_data);
        _leader.IsLoading = false;
    }

    /// <summary>
    /// SceneClearHelperへの登録.
    /// </summary>
    void OnAppearSceneStart()
    {
        MenuManager.Instance.SetHeaderActive(false);
        MenuManager.Instance.SetFooterActive(false);
    }

    /// <summary>
    /// SceneClearHelperへの登録.
    /// </summary>
    void OnAppearSceneEnd()
    {
    	// The animation waits until the appear transition has finished.
    	StartCoroutine(actionBaseProc());
    }
    IEnumerator actionBaseProc()
    {
    	//デバック時のみタッチでスキップ.
    	if(_isDebug)
    	{
    		// In dummy mode a touch is needed before the animation and again after it.
    		yield return Util.WaitTouchScreen(_root.GetComponent<RectTransform>());
    	}
    	yield return _base.Action();
    	if(_isDebug)
    	{
    		yield return Util.WaitTouchScreen(_root.GetComponent<RectTransform>());
	        SceneManager.Instance.RequestScene(SceneManager.Action.Back);
	        yield break;
    	}
    	// After a five-second hold, the match type is set. The dev IsMatchSkip flag then sends the
    	// flow to TBnxRewardReceive instead of MatchScene.
    	yield return new WaitForSeconds(5.0f);
        MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.PLAY22);
		if(ConfigManager.Dev().IsMatchSkip)
		{
        	SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "TBnxRewardReceive");
		}
		else
		{
        	SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "MatchScene");
		}
    }

	/// <summary>
	/// SceneClearHelperへの登録.
	/// </summary>
	void OnDisappearSceneStart()
	{
	}
	/// <summary>
	/// SceneClearHelperへの登録.
	/// </summary>
	void OnDisappearSceneEnd()
	{
	}
}
