/*
 * Builds the match-reward list under contentMain, with a qualifiers section and a finals section.
 * Each section has a title row, then one item row per reward, play rewards first and win rewards
 * second. Every row is created and parented at once, so the on-screen order is the order of
 * creation. Each row's Init coroutine is added to _parallelProcessList, and the list is handed to
 * ParallelPrecess at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TMRewardMatchObj : TMObj, System.IDisposable
{
	public GameObject elementTitle;
	public GameObject elementMain;
	public GameObject contentMain;

	public IEnumerator Init ()
	{
		// Cleared first so that only the coroutines started by this call reach ParallelPrecess.
		_parallelProcessList.Clear();

		List<TMDataManager.RewardInfo> listRewardQualifiersMatchPlay = TMDataManager.GetRewardQualifiersMatchPlay();
		List<TMDataManager.RewardInfo> listRewardQualifiersMatchWin = TMDataManager.GetRewardQualifiersMatchWin();
		List<TMDataManager.RewardInfo> listRewardFinalsMatchPlay = TMDataManager.GetRewardFinalsMatchPlay();
		List<TMDataManager.RewardInfo> listRewardFinalsMatchWin = TMDataManager.GetRewardFinalsMatchWin();

		int index = 0;
		// A section, title included, appears when either of its lists has entries. A list whose
		// RewardInfo entries all have empty inner lists still produces a title with no rows under
		// it.
		if( listRewardQualifiersMatchPlay.Count > 0 || listRewardQualifiersMatchWin.Count > 0 )
		{
			GameObject objTitle = Instantiate( elementTitle, contentMain.transform, false );
			_parallelProcessList.Add( StartCoroutine( objTitle.GetComponent<TMRewardElementTitleObj>().Init( Ws.TextResources.GetText( "TXT_TM__00214" ) ) ) );

			// index counts item rows across every RewardInfo of one list, not per entry, so only
			// the first row of the list carries the label. For example, entries with 2 and 1 items
			// give three rows: labeled, blank, blank.
			index = 0;
			foreach( TMDataManager.RewardInfo reward in listRewardQualifiersMatchPlay )
			{
				foreach( TMDataManager.Reward item in reward.list )
				{
					GameObject objMain = Instantiate( elementMain, contentMain.transform, false );
					string text = ( index == 0 ) ? Ws.TextResources.GetText( "TXT_TM__00012" ) : string.Empty;
					_parallelProcessList.Add( StartCoroutine( objMain.GetComponent<TMRewardElementItemObj>().Init( item, text, false ) ) );

					listElementMain.Add( objMain );
					index++;
				}
			}

			// Reset so that the win list gets its own label on its first row.
			index = 0;
			foreach( TMDataManager.RewardInfo reward in listRewardQualifiersMatchWin )
			{
				foreach( TMDataManager.Reward item in reward.list )
				{
					GameObject objMain = Instantiate( elementMain, contentMain.transform, false );
					string text = ( index == 0 ) ? Ws.TextResources.GetText( "TXT_TM__00080" ) : string.Empty;
					_parallelProcessList.Add( StartCoroutine( objMain.GetComponent<TMRewardElementItemObj>().Init( item, text, false ) ) );

					listElementMain.Add( objMain );
					index++;
				}
			}
		}

		// Same layout as the qualifiers section, using the finals title and the finals lists.
		if( listRewardFinalsMatchPlay.Count > 0 || listRewardFinalsMatchWin.Count > 0 )
		{
			GameObject objTitle = Instantiate( elementTitle, contentMain.transform, false );
			_parallelProcessList.Add( StartCoroutine( objTitle.GetComponent<TMRewardElementTitleObj>().Init( Ws.TextResources.GetText( "TXT_TM__00215" ) ) ) );

			index = 0;
			foreach( TMDataManager.RewardInfo reward in listRewardFinalsMatchPlay )
			{
				foreach( TMDataManager.Reward item in reward.list )
				{
					GameObject objMain = Instantiate( elementMain, contentMain.transform, false );
					string text = ( index == 0 ) ? Ws.TextResources.GetText( "TXT_TM__00012" ) : string.Empty;
					_parallelProcessList.Add( StartCoroutine( objMain.GetComponent<TMRewardElementItemObj>().Init( item, text, false ) ) );

					listElementMain.Add( objMain );
					index++;
				}
			}

			index = 0;
			foreach( TMDataManager.RewardInfo reward in listRewardFinalsMatchWin )
			{
				foreach( TMDataManager.Reward item in reward.list )
				{
					GameObject objMain = Instantiate( elementMain, contentMain.transform, false );
					string text = ( index == 0 ) ? Ws.TextResources.GetText( "TXT_TM__00080" ) : string.Empty;
					_parallelProcessList.Add( StartCoroutine( objMain.GetComponent<TMRewardElementItemObj>().Init( item, text, false ) ) );

					listElementMain.Add( objMain );
					index++;
				}
			}
		}

		yield return ParallelPrecess();
	}

	public void Dispose()
	{
	}

	private List<GameObject> listElementMain = new List<GameObject>();
}
