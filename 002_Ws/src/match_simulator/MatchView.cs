/*
 * Replays every fetched match in the native simulator, one match after another with one coroutine
 * per match, then opens the result view. Each match's init data comes from the shared ServerInfo,
 * and its outcome is written into the ClientInfo at the same index.
 */
namespace match_simulator
{
	using UnityEngine;
	using System.Collections;
	using Ws.Net;

	public class MatchView : ViewBase
	{
		public MatchView()
        {

        }

		private void Start()
		{

		}

		public override void OnChange()
		{
			var param = GetShared();
			if ( ! param.IsValid() ) return;

			StartCoroutine( MatchStart() );
		}

		private IEnumerator MatchStart()
		{
			var param = GetShared();
			// There is one run per server result. SettingView builds clientResults with the same
			// count, so each index written below exists.
			int endMatchCount = param.serverInfo.results.Count;

			for ( int i = 0; i < endMatchCount; ++i )
			{
				yield return StartCoroutine( MatchMain(i) );
			}

            Views.ChangeView(Views.ViewName.RESULT);
		}

		private IEnumerator MatchMain( int matchIndex )
		{
			var param = GetShared();
			S2MatchInterface.s2mInitData initData = param.serverInfo.inits[matchIndex].init;
			S2MatchAIVersion.AIVersion = 1u;

			try
			{
				if ( ! S2MatchInterface.s2mInit( ref initData ) )
				{
					throw new S2MInitException();
				}
			}
			catch( S2MInitException )
			{
                UnityEngine.Debug.LogError("s2mInit エラー");
                S2MatchInterface.s2mTerm();
                // If init fails, the native side is terminated and the view recorded just before
                // this one in history is shown.
                Views.ChangeView( Views.BeforePeekHistory() );
                yield break;
			}

            var s2MatchData = new S2MatchInterface.s2mData();

            bool result = true;
			// s2mRun is called until it returns false, with no yield inside the loop, so the whole
			// match runs within one frame.
			while ( result )
			{
				result = S2MatchInterface.s2mRun( ref s2MatchData );
            }
			yield return null;

			S2MatchInterface.s2mGetResult( ref param.clientResults[matchIndex].result );
			S2MatchInterface.s2mTerm();

			yield return null;
		}

		public override Views.ViewName GetViewName()
		{
			return Views.ViewName.MATCH;
		}

		public override string GetHeaderText()
		{
			return string.Empty;
		}

		private class S2MInitException : System.Exception
		{
			public S2MInitException()
			{
			}
		}
	}
}
