using System;
using System.Runtime.InteropServices;
using UnityEngine;


//--------------------------------
// マッチ定義
//--------------------------------
public class S2MatchDef
{
	// 定義
	public const int SIDE_NUM 					= 2;	// サイドの最大数
	/// <summary>
	/// PLAYER_MAX also sizes the AI queue buffer, at 10 entries per player.
	/// </summary>
	public const int PLAYER_MAX 				= 11;	// フィールドに出ている選手の上限
	public const int MEMBER_MAX 				= 18;	// 自チームのメンバーの上限
	/// <summary>
	/// This count covers Role4 values 0 (NONE) through 4 (FW).
	/// </summary>
	public const int ROLE4_MAX 					= 5;	// ロール4割合の最大数（None,GK,DF,MF,FW）
	/// <summary>
	/// This count covers Role values 0 (NONE) through 13 (CF).
	/// </summary>
	public const int ROLE_MAX 					= 14;	// ロール割合の最大数
	/// <summary>
	/// BallMode has four values, KEEP through FREE.
	/// </summary>
	public const int BALLMODE_NUM				= 4;	// ボールモードの数
	/// <summary>
	/// This must stay equal to the number of PlayerAction values.
	/// </summary>
	public const int PLAYERACTION_NUM			= 55;	// プレイヤーアクションの数
	

	//--------------------------------
	// Vec3（座標用構造体）
	//--------------------------------
	[Serializable] public struct Vec3
	{
		/// <summary>
		/// All fields are 16-bit, so coordinates range from -32768 to 32767.
		/// </summary>
		[MarshalAs( UnmanagedType.I2 )] public short	x;
		[MarshalAs( UnmanagedType.I2 )] public short	y;
		[MarshalAs( UnmanagedType.I2 )] public short	z;
		/// <summary>
		/// This pads the struct to 8 bytes. The constructor always zeroes it.
		/// </summary>
		private short	_padding;
		public Vec3( short _x, short _y, short _z )  { x = _x; y = _y; z = _z; _padding = 0; }

		public string toString() { return "(" + x + ", " + y + ", " + z + ")"; }
	};

	//--------------------------------
	// Vec2（グランドの平面座標用構造体）
	//--------------------------------
	[Serializable] public struct Vec2
	{
		/// <summary>
		/// Unlike Vec3, this struct has no padding field, so it is 4 bytes long.
		/// </summary>
		[MarshalAs( UnmanagedType.I2 )] public short x;
		[MarshalAs( UnmanagedType.I2 )] public short z;
		public Vec2( short _x, short _z )  { x = _x; z = _z; }

		public string toString() { return "(" + x + ", " + z + ")"; }
	};

	//--------------------------------
	// プレーヤー構造体
	//--------------------------------
	[Serializable] public struct Player
	{
		public bool				bExist;// フィールドプレーヤーが存在すればtrue
		public Side				side;	// 属するサイド
		/// <summary>
		/// no is the shirt number (1 to 18), not the 0-based index decoded from the queue.
		/// </summary>
		public int				no;		// 背番号(1 - 18)

		public string toString() { return "(" + bExist + ", side=" + side + ", no=" + no + ")"; }
	};

	//--------------------------------
	// ボールモード
	//--------------------------------
	public enum BallMode:int
	{
		KEEP = 0,	// ゴールキーパーのキープ
		PASS,		// パス
		SHOOT,		// シュートゴールへ
		FREE,		// 制御できない
	};

	//--------------------------------
	// 処理エラー
	//--------------------------------
	public enum ErrorType:int
	{
		/// <summary>
		/// Zero means success. Every other value names the stage that failed.
		/// </summary>
		NONE = 0,
		INVALID_DEBUGDATA,		// デバッグ用データが不正
		INVALID_MATCHDATA,		// マッチングデータが不正
		INVALID_AIDATA,			// AIデータファイルが不正
		INVALID_CARDPLAYERDATA,	// カードプレーヤーデータが不正
		INVALID_FORAMTIONDATA,	// フォーメーションデータが不正
		FAILED_INIT_DEBUGDATA,	// デバッグ用システムのデータの作成に失敗
		FAILED_INIT_MATCHDATA,	// マッチングデータの作成に失敗
		FAILED_INIT_FORAMTIONDATA,	// フォーメーションデータの作成に失敗
		FAILED_INIT_CARDPLAYERDATA,	// カードプレーヤーデータの作成に失敗
		FAILED_INIT_AIDATA,			// AIデータファイルの作成に失敗
		FAILED_INIT_SYSTEM,		// 各種システムデータの作成に失敗
		FAILED_INIT_FIELDOBJECT,// フィールドオブジェの作成に失敗
		FAILED_INIT_AI,			// AIシステムの作成に失敗
	};

	// プレイヤーのアクション（互換が効かなくなるような変更は行わない方針）
	public enum PlayerAction:int
	{
		/// <summary>
		/// New actions go at the end only. Reordering would change the numbers other data depends
		/// on.
		/// </summary>
		BP_TUMBLE = 0,			// ドリブル転倒
		BP_YOROKE,				// ドリブルよろけ
		BP_TRAP,				// トラップ
		DF_YOROKE,				// ディフェンスよろけ
		DF_SLIDING,				// ディフェンススライディング
		DF_SLIDING_STOP,		// ディフェンススライディングストップ
		DF_SLIDING_DASH,		// ディフェンススライディングダッシュ
		DF_TRAPBLOCK,			// ディフェンストラップブロック
		SHORTPASS,				// ショートパス
		LONGPASS,				// ロングパス
		THROUGHPASS,			// スルーパス
		FEED,					// フィード
		CENTERING,				// センタリング
		CLEAR,					// クリア
		SHOOT,					// シュート
		DIRECT_PASS,			// ダイレクトパス
		DIRECT_SHOOT,			// ダイレクトシュート
		DIRECT_VOLLEY,			// ダイレクトボレー
		DIRECT_HEADING,			// ダイレクトヘディング
		GK_CATCHING_CENTER_LOW,	// ゴールキーパーキャッチング真ん中低
		GK_CATCHING_CENTER_HIGH,// ゴールキーパーキャッチング真ん中高
		GK_CATCHING_SIDE_NEAR_LOW,// ゴールキーパーキャッチング近サイド低
		GK_CATCHING_SIDE_NEAR_HIGH,// ゴールキーパーキャッチング近サイド高
		GK_CATCHING_SIDE_FAR_LOW,// ゴールキーパーキャッチング逆サイド低
		GK_CATCHING_SIDE_FAR_HIGH,// ゴールキーパーキャッチング逆サイド高
		GK_CATCHING_FRONT_LOW,	// ゴールキーパーキャッチング至近距離低
		GK_CATCHING_FRONT_HIGH,	// ゴールキーパーキャッチング至近距離高
		GK_PUNCHING_NEAR_LOW,	// ゴールキーパーパンチング近め低
		GK_PUNCHING_NEAR_MIDDLE,// ゴールキーパーパンチング近め中
		GK_PUNCHING_NEAR_HIGH,	// ゴールキーパーパンチング近め高
		GK_PUNCHING_MIDDLE_LOW,	// ゴールキーパーパンチング真ん中低
		GK_PUNCHING_MIDDLE_MIDDLE,// ゴールキーパーパンチング真ん中中
		GK_PUNCHING_MIDDLE_HIGH,// ゴールキーパーパンチング真ん中高
		GK_PUNCHING_FAR_LOW,	// ゴールキーパーパンチング遠め低
		GK_PUNCHING_FAR_MIDDLE,	// ゴールキーパーパンチング遠め中
		GK_PUNCHING_FAR_HIGH,	// ゴールキーパーパンチング遠め高
		GK_THROW,				// ゴールキーパースローアウト
		GK_PUNTKICK,			// ゴールキーパーパントキック
		RESTART_KICKOFF,		// キックオフリスタート
		RESTART_GOALKICK,		// ゴールキックリスタート
		RESTART_CORNERKICK,		// コーナーキックリスタート
		RESTART_FREEKICK,		// フリーキックリスタート
		RESTART_PENALTYKICK,	// ペナルティーキックリスタート
		RESTART_THROWIN_NEAR,	// スローインリスタート至近距離
		RESTART_THROWIN_MID,	// スローインリスタート中距離
		RESTART_THROWIN_FAR,	// スローインリスタート遠距離
		RESTART_WALLJUMP_OF,	// 壁作りアクションOF
		RESTART_WALLJUMP_DF,	// 壁作りアクションDF
		SPSKILL_DRIBBLE_DOUBLETOUCH,// ドリブルアクション・ダブルタッチ
		SPSKILL_DRIBBLE_SCISSORS,	// ドリブルアクション・シザース
		SPSKILL_DRIBBLE_ROULETTE,	// ドリブルアクション・ルーレット
		SPSKILL_SHOOT_OVERHEAD,		// シュートアクション・オーバーヘッド
		SPSKILL_SHOOT_VOLLEY,		// シュートアクション・ボレー
		SPSKILL_SHOOT_LOOP,			// シュートアクション・ループ
		SPSKILL_SHOOT_SLIDNG,		// シュートアクション・スライディング
	}

	// フィールドプレーヤーのロール
	public enum Role:int
	{
		NONE = 0,
		GK = 1,
		CB,
		RSB,
		LSB,
		DMF,
		RMF,
		LMF,
		CMF,
		OMF,
		RWG,
		LWG,
		ST,
		CF,
	}

	// フィールドプレーヤーのロール大分類
	public enum Role4:int
	{
		NONE = 0,
		GK = 1,
		DF,
		MF,
		FW,
	}

	// サイド
	public enum Side:int
	{
		/// <summary>
		/// These values are decoded from the queue's side bit: 0 is HOME and 1 is AWAY.
		/// </summary>
		HOME = 0,	// 自チーム
		AWAY,		// 対戦相手
	}
};
