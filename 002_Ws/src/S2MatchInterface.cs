/*
 * Defines the marshaled struct layouts and P/Invoke wrappers for the native match engine, which
 * ships as two libraries, s2match_0001 and s2match_0002. Each public s2m* method picks a library
 * from S2MatchAIVersion.AIVersion at the moment of the call. Any version other than 2 goes to
 * library 1. Because every call is routed on its own, the version should stay fixed from s2mInit
 * to s2mTerm so that all calls reach the same library. Every ByValArray field has to be allocated
 * at its SizeConst length before marshaling; s2mInitData.Init does this for the init data.
 */
using System;
using System.Runtime.InteropServices;

//--------------------------------
// マッチエンジン(s2match)とのインターフェイス
//--------------------------------
public class S2MatchInterface
{
	/// <summary>
	/// Card-player arrays hold HOME's MEMBER_MAX entries followed by AWAY's, so index = side *
	/// MEMBER_MAX + number.
	/// </summary>
	public const int CARDPLAYER_NUM		= S2MatchDef.SIDE_NUM * S2MatchDef.MEMBER_MAX;	// カードプレーヤーの数
	public const int SPSKILL_NUM		= 3;	// 必殺技の数
	public const int KNACK_NUM			= 4;	// センスの数
	public const int CHANGEPLAN_NUM		= 4;	// 交代プランの数
	public const int SCORED_MAX			= 32;	// 得点者の記録数
	/// <summary>
	/// One byte per grid cell, giving X_SIZE * Z_SIZE bytes in total.
	/// </summary>
	public const int HEATMAP_SIZE		= CSDEF.HEATMAP.X_SIZE * CSDEF.HEATMAP.Z_SIZE;

	//--------------------------------
	// 初期化データ
	//--------------------------------
	[Serializable] public struct s2mMatch
	{
		public uint		uRandSeed;			// 乱数の種
		public float	fHalfMatchTime;		// 前後半の再生時間(分)。0以下なら既定値
		/// <summary>
		/// The marshaler copies exactly CHANGEPLAN_NUM elements, so the array must be allocated at
		/// that length; Init does this.
		/// </summary>
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = CHANGEPLAN_NUM )]
		public ushort[]	auMemberChangePlan;	// 交代プラン
		public uint		uPKMatch;			// 0以外: 同点で終わったらPK戦
	}

	[Serializable] public struct s2mDebug
	{
	}

	[Serializable] public struct s2mAction
	{
		public ushort			uMSec;			// アクションの長さ(ミリ秒)
		public ushort			uKickTiming;	// キックの瞬間(ミリ秒)
		public S2MatchDef.Vec2	vMove;			// ルートモーションの移動量
	}

	[Serializable] public struct s2mSpSkill
	{
		public int	nID;
		public byte	uLevel;

		/// <summary>
		/// Skills start with nID set to -1, whereas knacks start at 0.
		/// </summary>
		public void Init() { nID = -1; uLevel = 0; }
	}

	[Serializable] public struct s2mKnack
	{
		public int	nID;

		public void Init() { nID = 0; }
	}

	[Serializable] public struct s2mCardPlayer
	{
		public uint					uCardID;
		public ushort				uLevel;
		public uint					uTeamRole;
		public CSDEF.CARD.ROLE4		eRole4;
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = CSDEF.CARD.PARAM_COUNT )]
		public uint[]				auParam;	// CSDEF.CARD.PARAM で引く
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = SPSKILL_NUM )]
		public s2mSpSkill[]			aSpSkill;
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = KNACK_NUM )]
		public s2mKnack[]			aKnack;
	}

	[Serializable] public struct s2mFormation
	{
		public int	nID;
	}

	[Serializable] public struct s2mInitData
	{
		public s2mMatch			match;
		public s2mDebug			debug;
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = S2MatchDef.PLAYERACTION_NUM )]
		public s2mAction[]		aAction;
		/// <summary>
		/// HOME の MEMBER_MAX 人、続いて AWAY の MEMBER_MAX 人。各サイドの先頭 PLAYER_MAX 人が先発。
		/// </summary>
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = CARDPLAYER_NUM )]
		public s2mCardPlayer[]	aCardPlayer;
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = S2MatchDef.SIDE_NUM )]
		public s2mFormation[]	aFormation;

		/// <summary>
		/// A default struct has null arrays that cannot be marshaled, so Init must run before
		/// SetUpFormation, before cards are filled in, and before s2mInit. Init fills every change
		/// plan with CHANGE_PLAN_INITIAL_DATA. Actions and formation IDs are left zeroed.
		/// </summary>
		public void Init()
		{
			match.uRandSeed = 0;
			match.fHalfMatchTime = 0.0f;
			match.uPKMatch = 0;
			match.auMemberChangePlan = new ushort[CHANGEPLAN_NUM];
			for ( int i = 0; i < CHANGEPLAN_NUM; ++i )
			{
				match.auMemberChangePlan[i] = CSDEF.TEAM.CHANGE_PLAN_INITIAL_DATA;
			}
			aAction = new s2mAction[S2MatchDef.PLAYERACTION_NUM];
			aCardPlayer = new s2mCardPlayer[CARDPLAYER_NUM];
			for ( int i = 0; i < CARDPLAYER_NUM; ++i )
			{
				aCardPlayer[i].auParam = new uint[CSDEF.CARD.PARAM_COUNT];
				aCardPlayer[i].aSpSkill = new s2mSpSkill[SPSKILL_NUM];
				aCardPlayer[i].aKnack = new s2mKnack[KNACK_NUM];
				for ( int s = 0; s < SPSKILL_NUM; ++s ) aCardPlayer[i].aSpSkill[s].Init();
				for ( int k = 0; k < KNACK_NUM; ++k ) aCardPlayer[i].aKnack[k].Init();
			}
			aFormation = new s2mFormation[S2MatchDef.SIDE_NUM];
		}

		public void SetUpFormation( int formationId, int side )
		{
			// side is a raw index from 0 to SIDE_NUM - 1. Unlike the other methods, it takes an
			// int, not CSDEF.TEAM.SIDE, and its bounds are not checked.
			aFormation[side].nID = formationId;
		}
	}

	//--------------------------------
	// 実行データ(1ステップ毎に渡す)
	//--------------------------------
	public struct s2mData
	{
	}

	//--------------------------------
	// 試合の状態
	//--------------------------------
	public struct s2mMatchInfo
	{
		public uint		uFrame;			// 経過ステップ数
		public uint		uMatchTimeMSec;	// 試合時計(ミリ秒, 前半0～45分、後半45～90分)
		public int		nHalf;			// 0:前半 1:後半 2:終了
		public S2MatchAIQueue.SetPlay	eSetPlay;
		public ushort	uScoreHome;
		public ushort	uScoreAway;
		public S2MatchDef.Vec3	vBall;			// ボールの位置(cm)
		/// <summary>
		/// Positions and directions cover starters only and are indexed side * PLAYER_MAX + i. This
		/// differs from the card-player arrays, which use MEMBER_MAX per side.
		/// </summary>
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = S2MatchDef.SIDE_NUM * S2MatchDef.PLAYER_MAX )]
		public S2MatchDef.Vec3[]	avPlayer;	// 選手の位置(cm)。HOME、AWAY の順に PLAYER_MAX 人
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = S2MatchDef.SIDE_NUM * S2MatchDef.PLAYER_MAX )]
		public float[]	afPlayerDir;			// 選手の向き(ラジアン)
	}

	//--------------------------------
	// ヒートマップ
	//--------------------------------
	public struct s2mHeatmapInfo
	{
		/// <summary>
		/// The array must be allocated at HEATMAP_SIZE bytes before one of the heatmap calls fills
		/// it.
		/// </summary>
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = HEATMAP_SIZE )]
		public byte[]	auValue;		// X_SIZE x Z_SIZE, 0-255
	}

	//--------------------------------
	// 試合結果
	//--------------------------------
	public struct s2mResultData
	{
		[Serializable] public struct TeamStats
		{
			public uint		uExcitement;		// 獲得EP
			public ushort	uScore;
			public ushort	uPKMatchScore;
			public ushort	uPossession;		// %
			public ushort	uShoot;
			public ushort	uShootInGoalMouth;
			public ushort	uFoul;
			public ushort	uOffside;
			public ushort	uCK;
			public ushort	uFK;
			public ushort	uCross;
			public ushort	uPass;
			public ushort	uPasscut;
			public ushort	uTackle;
			public ushort	uChasing;
			public ushort	uSave;
		}

		[Serializable] public struct PlayerStats
		{
			public uint		uExcitement;
			public ushort	uShoot;
			public ushort	uPass;
			public ushort	uCK;
			public ushort	uFK;
			public ushort	uDribble;
			public ushort	uDribbleMatchupWin;
			public ushort	uPasscut;
			public ushort	uTackle;
			public ushort	uChasing;
			public ushort	uSave;
			public ushort	uAirplay;
			public ushort	uSkillRankA;
			public ushort	uSkillRankB;
			public ushort	uSkillRankC;
		}

		[Serializable] public struct ScoredPlayer
		{
			public ushort	uSide;
			public ushort	uNo;			// 0-17
			public ushort	uTime;			// 分
			public ushort	uTimeAdd;		// アディショナルタイム(分)
		}

		[MarshalAs( UnmanagedType.ByValArray, SizeConst = S2MatchDef.SIDE_NUM )]
		public TeamStats[]		aTeamStats;
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = CARDPLAYER_NUM )]
		public PlayerStats[]	aPlayerStats;
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = SCORED_MAX )]
		public ScoredPlayer[]	aScoredPlayers;		// 得点順。得点の合計数だけ有効

		/// <summary>
		/// Indexes by the SIDE value cast to int.
		/// </summary>
		public TeamStats GetTeamStats( CSDEF.TEAM.SIDE side )
		{
			return aTeamStats[(int)side];
		}

		public PlayerStats GetPlayerStats( CSDEF.TEAM.SIDE side, int no )
		{
			// Uses the same layout as aCardPlayer. For example, side 1 and no 3 read entry
			// MEMBER_MAX + 3. no is not range-checked, so a value of MEMBER_MAX or more reads into
			// the other side's entries or past the array.
			return aPlayerStats[(int)side * S2MatchDef.MEMBER_MAX + no];
		}
	}

	//--------------------------------
	// エンジン呼び出し
	//--------------------------------
	[DllImport("s2match_0001")] extern private static bool v0001_Init( [In, Out] ref s2mInitData initData );
	/// <summary>
	/// Both libraries export the same entry points. Structs passed by ref with In and Out are
	/// marshaled to native code and copied back, so the results land in the caller's variable.
	/// </summary>
	[DllImport("s2match_0002")] extern private static bool v0002_Init( [In, Out] ref s2mInitData initData );
	[DllImport("s2match_0001")] extern private static bool v0001_Run( [In, Out] ref s2mData data );
	[DllImport("s2match_0002")] extern private static bool v0002_Run( [In, Out] ref s2mData data );
	[DllImport("s2match_0001")] extern private static void v0001_Render();
	[DllImport("s2match_0002")] extern private static void v0002_Render();
	[DllImport("s2match_0001")] extern private static void v0001_GetMatch( [In, Out] ref s2mMatchInfo matchInfo );
	[DllImport("s2match_0002")] extern private static void v0002_GetMatch( [In, Out] ref s2mMatchInfo matchInfo );
	[DllImport("s2match_0001")] extern private static void v0001_GetResult( [In, Out] ref s2mResultData resultData );
	[DllImport("s2match_0002")] extern private static void v0002_GetResult( [In, Out] ref s2mResultData resultData );
	[DllImport("s2match_0001")] extern private static void v0001_Term();
	[DllImport("s2match_0002")] extern private static void v0002_Term();
	[DllImport("s2match_0001")] extern private static void v0001_GetBallHeatmap( [In, Out] ref s2mHeatmapInfo heatmap );
	[DllImport("s2match_0002")] extern private static void v0002_GetBallHeatmap( [In, Out] ref s2mHeatmapInfo heatmap );
	[DllImport("s2match_0001")] extern private static void v0001_GetTeamHeatmap( [In, Out] ref s2mHeatmapInfo heatmap, int side );
	[DllImport("s2match_0002")] extern private static void v0002_GetTeamHeatmap( [In, Out] ref s2mHeatmapInfo heatmap, int side );
	[DllImport("s2match_0001")] extern private static void v0001_GetPlayerHeatmap( [In, Out] ref s2mHeatmapInfo heatmap, int side, int no );
	[DllImport("s2match_0002")] extern private static void v0002_GetPlayerHeatmap( [In, Out] ref s2mHeatmapInfo heatmap, int side, int no );

	// バージョン2以外は全てバージョン1のライブラリ
	public static bool s2mInit( [In, Out] ref s2mInitData initData )
	{
		// default shares the case 1 branch, so versions such as 0, 3 or negative values all call
		// library 1.
		switch( S2MatchAIVersion.AIVersion )
		{
		default:
		case 1:return v0001_Init( ref initData );
		case 2:return v0002_Init( ref initData );
		}
	}

	public static bool s2mRun( [In, Out] ref s2mData data )
	{
		switch( S2MatchAIVersion.AIVersion )
		{
		default:
		case 1:return v0001_Run( ref data );
		case 2:return v0002_Run( ref data );
		}
	}

	public static void s2mRender()
	{
		switch( S2MatchAIVersion.AIVersion )
		{
		default:
		case 1:v0001_Render(); break;
		case 2:v0002_Render(); break;
		}
	}

	public static void s2mGetMatch( [In, Out] ref s2mMatchInfo matchInfo )
	{
		switch( S2MatchAIVersion.AIVersion )
		{
		default:
		case 1:v0001_GetMatch( ref matchInfo ); break;
		case 2:v0002_GetMatch( ref matchInfo ); break;
		}
	}

	public static void s2mGetResult( [In, Out] ref s2mResultData resultData )
	{
		switch( S2MatchAIVersion.AIVersion )
		{
		default:
		case 1:v0001_GetResult( ref resultData ); break;
		case 2:v0002_GetResult( ref resultData ); break;
		}
	}

	public static void s2mTerm()
	{
		switch( S2MatchAIVersion.AIVersion )
		{
		default:
		case 1:v0001_Term(); break;
		case 2:v0002_Term(); break;
		}
	}

	public static void s2mGetBallHeatmap( [In, Out] ref s2mHeatmapInfo heatmap )
	{
		switch( S2MatchAIVersion.AIVersion )
		{
		default:
		case 1:v0001_GetBallHeatmap( ref heatmap ); break;
		case 2:v0002_GetBallHeatmap( ref heatmap ); break;
		}
	}

	/// <summary>
	/// The side is passed to native code as its int value.
	/// </summary>
	public static void s2mGetTeamHeatmap( [In, Out] ref s2mHeatmapInfo heatmap, CSDEF.TEAM.SIDE side )
	{
		switch( S2MatchAIVersion.AIVersion )
		{
		default:
		case 1:v0001_GetTeamHeatmap( ref heatmap, (int)side ); break;
		case 2:v0002_GetTeamHeatmap( ref heatmap, (int)side ); break;
		}
	}

	public static void s2mGetPlayerHeatmap( [In, Out] ref s2mHeatmapInfo heatmap, CSDEF.TEAM.SIDE side, int no )
	{
		switch( S2MatchAIVersion.AIVersion )
		{
		default:
		case 1:v0001_GetPlayerHeatmap( ref heatmap, (int)side, no ); break;
		case 2:v0002_GetPlayerHeatmap( ref heatmap, (int)side, no ); break;
		}
	}
};
