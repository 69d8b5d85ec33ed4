/*
 * Builds the finals rank-reward list: a title row placed straight into contentMain, then one
 * styled row per RewardInfo from GetRewardFinalsRank. Rows are first created under this object and
 * initialized in parallel. They move into contentMain only after all their Init coroutines have
 * finished, which puts them after the title.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TMRewardRankingObj : TMObj, System.IDisposable
{
	public GameObject elementTitle;
	public GameObject elementMain;
	public GameObject contentMain;

	public IEnumerator Init ()
	{
		_parallelProcessList.Clear();

		GameObject objTitle = Instantiate( elementTitle, contentMain.transform, false );
		_parallelProcessList.Add( StartCoroutine( objTitle.GetComponent<TMRewardElementTitleObj>().Init( Ws.TextResources.GetText( "TXT_TM__00195" ) ) ) );

		List<TMDataManager.RewardInfo> listReward = TMDataManager.GetRewardFinalsRank();

		int index = 0;
		foreach( TMDataManager.RewardInfo reward in listReward )
		{
			GameObject obj = Instantiate( elementMain, gameObject.transform, false );

			// The position in the list picks the style, so four entries give GOLDEN, SILVER,
			// NORMAL, NORMAL.
			switch( index )
			{
			case 0:
				_parallelProcessList.Add( StartCoroutine( obj.GetComponent<TMRewardElementMainObj>().Init( reward, TMRewardElementMainObj.TYPE.GOLDEN ) ) );
				break;
			case 1:
				_parallelProcessList.Add( StartCoroutine( obj.GetComponent<TMRewardElementMainObj>().Init( reward, TMRewardElementMainObj.TYPE.SILVER ) ) );
				break;
			default:
				_parallelProcessList.Add( StartCoroutine( obj.GetComponent<TMRewardElementMainObj>().Init( reward, TMRewardElementMainObj.TYPE.NORMAL ) ) );
				break;
			}
			
			listElementMain.Add( obj );

			index++;
		}

		yield return ParallelPrecess();

		foreach( GameObject obj in listElementMain )
		{
			// Reparenting appends each row after the title, in list order.
			obj.transform.SetParent( contentMain.transform );
		}
	}

	public void Dispose()
	{
	}

	private List<GameObject> listElementMain = new List<GameObject>();
}
