/*
 * Collects a user ID and match setting ID, or a log ID, asks the debug server for finished matches
 * and loads them into the shared param before switching to the match view. The current mode picks
 * which request is sent, and each mode has its own input page. ParseResult converts each returned
 * entry into simulator init data, the server's result and its IDs, stored in three parallel lists.
 * It also rebuilds clientResults to the same length, so the views can share one index. Errors
 * appear on a text that hides itself after 300 frames.
 */
namespace match_simulator
{
	using UnityEngine;
	using System.Collections.Generic;
	using UnityEngine.UI;
	using System;
	using Ws.Net;
	using DebugWscs2 = Ws.Net.DebugWscs2;

	public class SettingView : ViewBase
	{
		private static readonly int MatchMax = 5;

		/// <summary>
		/// Max counts the modes and sizes modePages. ModeStr and modePages must follow this order.
		/// </summary>
		private enum APIMode
		{
			UserId,
			LogId,

			Max,
		}

		[SerializeField]
		private InputField		userIdInput			= null;

		[SerializeField]
		private InputField		matchSettingIdInput	= null;

		[SerializeField]
		private Text			errorText			= null;

		[SerializeField]
		private InputField		logIdInput			= null;

		[SerializeField]
		private Text			modeText			= null;
		
		private int userId			= 0;
		private int matchSettingId	= 0;
		private int logId			= 0;

		private APIMode mode = APIMode.UserId;
		private readonly string[] ModeStr = new string[]
		{
			"ユーザーID指定",
			"試合ログID指定",
		};

		[SerializeField]
		private GameObject[] modePages = new GameObject[(int)APIMode.Max];

		private static readonly int MessageCountMax = 300;
		/// <summary>
		/// Frames left before errorText hides. Because it starts at the maximum, the text also
		/// hides 300 frames after load even when no error was set.
		/// </summary>
		private int messageCount = MessageCountMax;

		public SettingView()
        {

        }

		private void Start()
		{
			userIdInput.onEndEdit.AddListener(
				(string text ) =>
				{
					int value = 0;

					// Non-numeric input is reverted to the last accepted value, so userId always
					// holds a parsed int.
					if ( int.TryParse(text,out value) )
					{
						userId = value;
					}
					else
					{
						userIdInput.text = userId.ToString();
					}
				}
				);

			matchSettingIdInput.onEndEdit.AddListener(
				(string text) =>
				{
					int value = 0;

					if ( int.TryParse(text,out value) )
					{
						matchSettingId = value;
					}
					else
					{
						matchSettingIdInput.text = matchSettingId.ToString();
					}
				}
				);

			logIdInput.onEndEdit.AddListener(
				(string text ) =>
				{
					int value = 0;

					if ( int.TryParse(text,out value) )
					{
						logId = value;
					}
					else
					{
						logIdInput.text = logId.ToString();
					}
				}
				);

			ChangeMode( mode );
		}

		private void Update()
		{
			if ( messageCount > 0 )
			{
				--messageCount;
				if ( messageCount <= 0 )
				{
					errorText.gameObject.SetActive(false);
				}
			}
		}

		public override void OnChange()
		{

		}

		public override Views.ViewName GetViewName()
		{
			return Views.ViewName.SETTING;
		}

		public override string GetHeaderText()
		{
			return "試合設定";
		}

		/// <summary>
		/// Shows loading before the request; the default branch and ParseResult's error paths hide it
		/// again, otherwise ResultView hides it once results are shown.
		/// </summary>
		public void OnClickGameStart()
		{
			// The IDs are taken at click time from the last values the input fields accepted.
			MatchSettingInfo ns = new MatchSettingInfo( userId, matchSettingId, logId );

			GetLoading().SetActive(true);

			switch ( mode )
			{
			case APIMode.UserId:
				WebApiManager.Request<DebugWscs2.Match.GetEndMatchInfo>(
					new DebugWscs2.Match.GetEndMatchInfo()
					{
						UserId			= ns.UserId,
						MatchCategoryId	= ns.MatchSettingId,
					},
					(CommandResult res )=>
					{
						ParseResult( res ) ;
					}
					,true,true );
				break;

			case APIMode.LogId:
				WebApiManager.Request<DebugWscs2.Match.GetEndMatchInfoById>(
					new DebugWscs2.Match.GetEndMatchInfoById()
					{
						LogId = ns.LogId,
					},
					(CommandResult res )=>{ ParseResult(res); }
					,true,true );
				break;

			default:
				GetLoading().SetActive(false);
				break;
			}
		}

		private void ParseResult( CommandResult res )
		{
			Dictionary<string,object> result = res.Result;

			List<Dictionary<string,object>> dataList = new List<Dictionary<string, object>>();

			// Looks for keys "0" to "4" and skips missing ones. For example, a response with only
			// "0" and "2" yields two entries, in that order.
			for ( int i = 0; i < MatchMax; ++i )
			{
				if ( result.ContainsKey( i.ToString() ) )
				{
					dataList.Add( (Dictionary<string,object>)result[i.ToString()] );
				}
			}

			// 有効なデータがないなら無理
			if ( dataList.Count == 0 )
			{
				SetError("有効なレスポンスがありません");
				GetLoading().SetActive(false);
				return;
			}
            
            var param = GetShared();

			var initDataList = new List<ServerInfo.InitData>();
			var resultDataList = new List<Ws.Net.Match.EndMatch>();
			var settingDataList = new List<MatchSettingInfo>();

			try
			{                
				for ( int i = 0; i < dataList.Count; ++i )
				{
                    Dictionary < string, object > data = dataList[i];
					// StartMatchConf and BattleResult hold JSON text, which is parsed with
					// JsonUtility. A missing key or a bad number below throws and lands in the
					// catch.
					MatchDataManager.DebugMatchData dm = JsonUtility.FromJson<MatchDataManager.DebugMatchData>(data[ "StartMatchConf" ].ToString());
					Ws.Net.Match.EndMatch em = JsonUtility.FromJson< Ws.Net.Match.EndMatch>( data[ "BattleResult" ].ToString() );

					S2MatchInterface.s2mInitData init = new S2MatchInterface.s2mInitData();
					init.Init();
					init.match = dm.match;
					init.debug = dm.debug;
					init.aAction = dm.aAction;
					init.aCardPlayer = dm.aCardPlayer;
					init.aFormation = dm.aFormation;

					ServerInfo.InitData finalInitData = new ServerInfo.InitData();
					finalInitData.init = init;
					finalInitData.isUserHome = dm.isUserHome;

                    int uid = int.Parse(data[ "UserId" ].ToString());
					int msid = int.Parse( data["MatchCategoryId"].ToString() );
					int lid = int.Parse( data["LogId"].ToString() );
					MatchSettingInfo ms = new MatchSettingInfo( uid, msid, lid );

					initDataList.Add( finalInitData );
					resultDataList.Add( em);
					settingDataList.Add( ms);
				}

				// serverInfo is replaced only after every entry has parsed, so a failure keeps the
				// previous data.
				param.serverInfo = new ServerInfo()
				{
					inits = initDataList,
					results = resultDataList,
					settings = settingDataList,
				};

				// One ClientInfo per result keeps clientResults indexed like serverInfo, because
				// MatchView writes by that index.
				param.clientResults.Clear();
				for ( int i = 0; i < resultDataList.Count; ++i )
				{
					param.clientResults.Add( new ClientInfo());
				}
			}
			catch(System.Exception)
			{
				SetError("GetEndMatchInfo json error");
				GetLoading().SetActive(false);
				return;
			}

			// パースに成功したら0番目はOKのはず
			param.matchIndex = 0;

			// Loading stays on here; ResultView turns it off after the simulation.
			Views.ChangeView( Views.ViewName.MATCH );
		}

		public void OnClickIncrementMode()
		{
			// Cycles with wraparound. With two modes, LogId + 1 reaches Max and becomes UserId.
			mode = (APIMode)( (int)mode + 1 );
			if ( (int)mode >= (int)APIMode.Max )
				mode = (APIMode)( (int)mode - (int)APIMode.Max );

			ChangeMode( mode );
		}

		public void OnClickDecrementMode()
		{
			// UserId - 1 gives -1, which wraps to LogId.
			mode = (APIMode)( (int)mode - 1 );
			if ( (int)mode < 0 )
				mode = (APIMode)( (int)mode + (int)APIMode.Max );

			ChangeMode( mode );
		}

		private void ChangeMode( APIMode m )
		{
			mode = m;
			
			// All pages are hidden first, so only the selected mode's page stays active.
			foreach( GameObject obj in modePages )
			{
				obj.SetActive(false);
			}

			modePages[ (int)mode ].SetActive( true );
			modeText.text = ModeStr[(int)mode];
		}

		private void SetError( string message )
		{
			errorText.text = message;
			errorText.gameObject.SetActive(true);
			// Restarting the counter keeps each new message visible for a full 300 frames.
			messageCount = MessageCountMax;
		}
	}
}
