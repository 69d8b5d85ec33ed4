/*
 * Builds a match result screen from fixed test data for a chosen outcome and invokes a callback on
 * the back button. Init loads the result prefab from its asset bundle and creates it hidden under
 * this object. It then fills the MatchDataManager start and result info and waits for the result
 * object's own Init. Only after that is the screen shown. Calling Init again destroys the previous
 * instance first.
 */
using UnityEngine;
using System.Collections;
using Ws;
using MatchScene;
using System;
using Ws.WorkData.Common;
using static Ws.WorkData.Work;

public class VellarexMatchResult3BaseObj : MonoBehaviour {
	private GameObject _obj2D;
	private MatchSceneResultObj _playerResult3Obj;
	/// <summary>
	/// Scores are set per mode, team 0 first: LOSE 1 to 3, DROW 1 to 1 with 1 to 1 on penalties,
	/// WIN 3 to 1.
	/// </summary>
	public enum MODE{
		LOSE = 0,
		DROW,
		WIN,
	}
	private Action _callback;
	public IEnumerator Init(System.Action callback, MODE mode){
		if(_obj2D != null){
			DestroyImmediate(_obj2D);
			_obj2D = null;
		}
		AssetBundles.AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(Define.DicBundle[BUNDLE.MATCH_SCENE_BASE], Define.DicAsset[ASSET.RESULT], typeof(GameObject));
		if(asyncObj != null){
			yield return asyncObj;
			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if(prefab != null){
				// Adds the CanvasGroup to the loaded prefab itself and sets its alpha to 0, so the
				// instance starts invisible while its data is filled in.
				if(!prefab.GetComponent<CanvasGroup>()){
					prefab.AddComponent<CanvasGroup>();
				}
				prefab.GetComponent<CanvasGroup>().alpha = 0f;
				_obj2D = Instantiate(prefab, this.gameObject.transform, false) as GameObject;
				_playerResult3Obj = _obj2D.GetComponent<MatchSceneResultObj>();
				if(_playerResult3Obj){
					// The match type and both team entries are set before the result object's Init
					// runs.
					MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.CHAMP_ROAD, 0, 0, 0, false);
					MatchDataManager.startInfo.matchSetting = new Ws.MasterMatchSetting();
					MatchDataManager.startInfo.teamInfo[0] = new MatchDataManager.StartInfo.TeamInfo(){
						teamName = "test",
						emblemId = 4021,
						countryId = 203,
						winningStreak = 10,
						paramTeamTotal = 9999
					};
					MatchDataManager.startInfo.teamInfo[1] = new MatchDataManager.StartInfo.TeamInfo(){
						teamName = "test",
						emblemId = 4022,
						countryId = 203,
						winningStreak = 5,
						paramTeamTotal = 9999
					};
					// Gives both teams fresh result records, so scores from an earlier Init do not
					// carry over.
					for(int i = 0; i < 2; ++i){
						MatchDataManager.resultInfo.teamResultInfo[i] = new MatchDataManager.ResultInfo.TeamResultInfo();
						MatchDataManager.resultInfo.teamResultInfo[i].Init();
					}
					switch(mode){
						case MODE.LOSE:
						MatchDataManager.resultInfo.teamResultInfo[0].teamStats.uScore = 1;
						MatchDataManager.resultInfo.teamResultInfo[1].teamStats.uScore = 3;
						break;
						case MODE.DROW:
						MatchDataManager.resultInfo.teamResultInfo[0].teamStats.uScore = 1;
						MatchDataManager.resultInfo.teamResultInfo[1].teamStats.uScore = 1;
						MatchDataManager.resultInfo.teamResultInfo[0].teamStats.uPKMatchScore = 1;
						MatchDataManager.resultInfo.teamResultInfo[1].teamStats.uPKMatchScore = 1;
						break;
						case MODE.WIN:
						MatchDataManager.resultInfo.teamResultInfo[0].teamStats.uScore = 3;
						MatchDataManager.resultInfo.teamResultInfo[1].teamStats.uScore = 1;
						break;
					}
					yield return StartCoroutine(_playerResult3Obj.Init());
				}
			}
		}
		// Runs whether or not the asset loaded, and the callback is stored in either case.
		AsBundleManager.UnloadAssetBundle(MatchDataManager.BUNDLE_PATH_NB_2D);
		if(_obj2D != null && _obj2D.GetComponent<CanvasGroup>()){
			// Reveals the screen only after the result object's Init has finished.
			_obj2D.GetComponent<CanvasGroup>().alpha = 1f;
		}
		_callback = callback;
	}

	public void OnClickBack(){
		_callback.Invoke();
	}
}
