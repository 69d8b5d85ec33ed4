/*
 * Shows one match at a time in two columns. Column 0 lists the home and away stats from the local
 * simulation, and column 1 the server's recorded result for the same match. Reflesh rebuilds both
 * columns from SharedParam.matchIndex and destroys the previous text objects. The arrow handlers
 * wrap the index over the server results and store it back before refreshing.
 */
namespace match_simulator
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine.UI;

	public class ResultView : ViewBase
	{
		/// <summary>
		/// Serializable with public fields so JsonUtility.ToJson can print it. Equality compares
		/// all three values, and the hash is their sum.
		/// </summary>
		[System.Serializable]
		private struct MatchResult
		{
			public uint score;
			public uint pkScore;
			public uint totalEp;

			public static bool operator ==( MatchResult lhs, MatchResult rhs )
			{
				return lhs.Equals( rhs );
			}

			public static bool operator !=( MatchResult lhs, MatchResult rhs )
			{
				return ! lhs.Equals( rhs );
			}

			public override bool Equals(object obj)
			{
				if ( obj == null ) return false;

				if ( this.GetType() != obj.GetType() ) return false;

				var other = ( MatchResult ) obj;

				if ( score != other.score ) return false;
				if ( pkScore != other.pkScore ) return false;
				if ( totalEp != other.totalEp ) return false;

				return true;
			}

			public override int GetHashCode()
			{
				return (int)score + (int)pkScore + (int)totalEp;
			}
		}

		[SerializeField]
		private List<GameObject> scrollContents;

		[SerializeField]
		private GameObject textPrefab = null;

		[SerializeField]
		private Text matchIndexText = null;

		private int matchIndex = 0;

		private List<List<Text>> scrollTexts = new List<List<Text>>();

		[SerializeField]
		private Text userIdText = null;

		[SerializeField]
		private Text matchSettingIdText = null;

		[SerializeField]
		private Text logIdText = null;

		public ResultView()
        {

        }

		/// <summary>
		/// Refits every created text to its preferred size each frame, so each rect keeps matching
		/// its current content.
		/// </summary>
		private void Update()
		{
			foreach ( var texts in scrollTexts )
			{
				texts.ForEach( (Text t)=>{ StrectchText(t); } );
			}
		}

		public override void OnChange()
		{
			// SettingView turned loading on before the fetch and left it on through the
			// simulation. It is turned off here, once results appear.
			GetLoading().SetActive(false);
			Reflesh();
		}

		public override Views.ViewName GetViewName()
		{
			return Views.ViewName.RESULT;
		}

		public override string GetHeaderText()
		{
			return "試合結果";
		}

		private void Reflesh()
		{
			if ( ! GetShared().IsValid() ) return;

			// The two column lists are created once. scrollContents must hold at least two entries
			// to match them.
			if ( scrollTexts.Count == 0 )
			{
				for ( int i = 0; i < 2; ++i )
				{
					scrollTexts.Add( new List<Text>() );
				}
			}

			var param = GetShared();
			matchIndex = param.matchIndex;

			foreach ( var texts in scrollTexts )
			{
				// Old texts are destroyed before rebuilding, so repeated refreshes don't stack
				// entries.
				texts.ForEach( (Text t)=>{ Destroy( t.gameObject ); } );
				texts.Clear();
			}

			bool isUserHome = param.serverInfo.inits[matchIndex].isUserHome;
			S2MatchInterface.s2mResultData result = param.clientResults[matchIndex].result;

			// contentIndex stays 0 through this loop, so both simulated teams go in column 0.
			// aTeamStats index 0 is home and index 1 is away, and the user's side is tagged.
			int contentIndex = 0;
			for ( int i = 0; i < 2; ++i )
			{
				MatchResult mr = new MatchResult();
				mr.score = result.aTeamStats[i].uScore;
				mr.pkScore = result.aTeamStats[i].uPKMatchScore;
				mr.totalEp = result.aTeamStats[i].uExcitement;

				string header = i == 0 ? "HOME" : "AWAY";
				string userWord = string.Empty;
				if ( i == 0 && isUserHome ) userWord = "(user)";
				if ( i == 1 && ! isUserHome ) userWord = "(user)";

				Text t = CreateText( header + userWord + "\n" +JsonUtility.ToJson(mr, true), scrollContents[ contentIndex ].transform );
				scrollTexts[contentIndex].Add( t );
			}

			//-----------------------------------------------
			// サーバーの対戦結果

			Ws.Net.Match.EndMatch reference = param.serverInfo.results[ matchIndex ];

			// The server result is stored as Self and Rival from the user's side, so it is
			// remapped to home and away. When the user is away, Rival goes under HOME and Self
			// under AWAY.
			contentIndex = 1;
			MatchResult homeResult = new MatchResult();
			homeResult.score 	= reference.SelfScore;
			homeResult.pkScore	= reference.SelfPkScore;
			homeResult.totalEp	= reference.SelfEp;

			string refUser = isUserHome ? "(user)" : string.Empty;

			MatchResult awayResult = new MatchResult();
			awayResult.score 	= reference.RivalScore;
			awayResult.pkScore	= reference.RivalPkScore;
			awayResult.totalEp	= reference.RivalEp;

			string refOtherUser = ! isUserHome ? "(user)" : string.Empty;

			Text t1 = CreateText( "HOME"+ refUser +"\n" +JsonUtility.ToJson( isUserHome ? homeResult : awayResult, true), scrollContents[contentIndex].transform );
			scrollTexts[contentIndex].Add( t1 );

			Text t2 = CreateText( "AWAY"+ refOtherUser +"\n" +JsonUtility.ToJson( !isUserHome ? homeResult : awayResult, true), scrollContents[contentIndex].transform );
			scrollTexts[contentIndex].Add( t2 );

			SetMatchIndex(matchIndex);

			MatchSettingInfo setting = param.serverInfo.settings[matchIndex];
			userIdText.text = setting.UserId.ToString();
			matchSettingIdText.text = setting.MatchSettingId.ToString();
			// A LogId of 0 is shown as dashes.
			logIdText.text = setting.LogId == 0 ? "-----" : setting.LogId.ToString();
		}
		
		private Text CreateText( string str, Transform parent )
		{
			GameObject obj = Instantiate( textPrefab, parent ) as GameObject;
			Text ret = obj.GetComponent<Text>();
			
			Vector3 pos = ret.rectTransform.localPosition;
			pos.z = 0f;
			ret.rectTransform.localPosition = pos;
			ret.rectTransform.localScale = Vector3.one;

			SetText( ret, str );

			return ret;
		}

		private void AddText( Text text, string str )
		{
			text.text += str;
			StrectchText( text );
		}

		private void SetText( Text text, string str )
		{
			text.text = str;
			StrectchText( text ); 
		}
		
		private void StrectchText( Text text )
		{ 
			// Setting sizeDelta to the preferred size makes the rect fit the text.
			text.rectTransform.sizeDelta = new Vector2( text.preferredWidth, text.preferredHeight );	
		}

		public void OnClickIncrementMatchIndex()
		{
			++matchIndex;
			int serverInfoCount = GetShared().serverInfo.results.Count;
			
			// Wraps past the end. For example, with 3 results, index 2 becomes 3 and then 0.
			if ( matchIndex >= serverInfoCount )
			{
				matchIndex -= serverInfoCount;
			}

			// serverInfoCountが0なら0にする
			if ( serverInfoCount == 0 )
			{
				matchIndex = 0;
			}

			// SetMatchIndex must come first, because Reflesh reloads matchIndex from the shared
			// param and SetMatchIndex writes it there.
			SetMatchIndex( matchIndex );
			Reflesh();
		}
		
		public void OnClickDecrementMatchIndex()
		{
			--matchIndex;
			int serverInfoCount = GetShared().serverInfo.results.Count;

			if ( matchIndex < 0 )
			{
				// Wraps below zero. For example, with 3 results, index 0 becomes -1 and then 2.
				matchIndex += serverInfoCount;
			}

			// serverInfoCountが0なら0にする
			if ( serverInfoCount == 0 )
			{
				matchIndex = 0;
			}

			SetMatchIndex( matchIndex );
			Reflesh();
		}

		private void SetMatchIndex( int index )
		{
			matchIndex = index; 

			var param = GetShared();
			int serverInfoCount = param.serverInfo.results.Count;

			if ( serverInfoCount > 0 )
			{
				// Shown 1-based, so index 1 of 3 results reads "2 / 3".
				matchIndexText.text = (index+1).ToString() + " / " + serverInfoCount;
			}
			else
			{
				matchIndexText.text = string.Empty;
			}

			param.matchIndex = matchIndex;
		}

		private IEnumerator DelayAction( System.Action action )
		{
			// Runs the action one frame later; a null action is skipped.
			yield return null;

			if ( action != null )
			{
				action();
			}
		}
	}
}
