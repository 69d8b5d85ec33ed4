using System.Runtime.InteropServices;

using UnityEngine;

//--------------------------------
// キュー情報
//--------------------------------
public class S2MatchAIQueue : MonoBehaviour
{
	// 各定義の数
	public const int SETPLAY_NUM			= 10;
	public const int OUTOFPLAY_NUM			= 10;
	public const int TRAPDIRECT_HEIGHT_NUM	= 4;
	public const int MOVESTYLE_NUM			= 16;

	//--------------------------------
	// AIキューの配列のサイズ
	//--------------------------------
	public struct s2mAIQueueArray
	{
		/// <summary>
		/// The fixed buffer holds PLAYER_MAX * 10 = 110 entries. Its size must match what the
		/// native side writes.
		/// </summary>
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = S2MatchDef.PLAYER_MAX * 10 )]
		public s2mAIQueue[]	aique;
		/// <summary>
		/// This is the number of valid entries in aique. Entries past num are not meaningful.
		/// </summary>
		public uint			num;
	}

	//--------------------------------
	// AIキューコードの定義
	//--------------------------------
	public struct s2mAIQueue
	{
        /// <summary>
        /// The packed layout is side (1 bit) | player (5 bits) | opcode (10 bits).
        /// </summary>
        public ushort value;

		// PUBLIC
		public Opcode GetOpcode()
        {
            // The low 10 bits hold the opcode, 0 to 1023. For value 0x8815 this gives 0x015 = 21,
            // BP_PASS.
            return (Opcode)((value) & OPCODE_MASK);
        }
		public S2MatchDef.Side GetSide()
        {
            // Bit 15 is the side: 0 decodes to HOME and 1 to AWAY. For 0x8815 the bit is set, so
            // the side is AWAY.
            return (((value >> SIDE_SHIFT) & SIDE_MASK) == 0) ? S2MatchDef.Side.HOME : S2MatchDef.Side.AWAY;
        }
        public int GetPlayer()
        {
            // Bits 10 to 14 hold the player index, 0 to 31. For 0x8815, (0x8815 >> 10) = 34, and
            // 34 & 0x1f = 2.
            int playerIndex = (((value >> PLAYER_SHIFT) & PLAYER_MASK));
            return playerIndex;
        }
        public int GetOprandNum()
        {
            // The mask keeps opcode in 0..1023, so it is never negative here.
            int opcode = value & OPCODE_MASK;

            // Codes from OPCODE_NUM up to 1023, including OPCODE_END, have no table entry and
            // report zero operands.
            if ((opcode < 0) || (opcode >= OPCODE_NUM))
            {
                return 0;
            }
            
            // s_anOprandNum is indexed by opcode value, so its entries must follow the Opcode enum
            // order exactly.
            return s_anOprandNum[opcode];
        }

		// 定義(エディタと共通)
		public const int OPCODE_NUM		= 74;				// オペコードの数

		/// <summary>
		/// These numbers are shared with the editor and the native queue, so existing values must
		/// not be renumbered.
		/// </summary>
		public enum Opcode:int
		{
			NONE			= 0,	// 無し
			MATCH_START		= 1,	// 試合開始
			MATCH_END		= 2,	// 試合終了
			SCENE_START		= 3,	// シーン開始
			SCENE_END		= 4,	// シーン終了
			INPLAY			= 5,	// インプレー
			OUTOFPLAY		= 6,	// アウト・オブ・プレー
			PKMATCH_START	= 7,	// PKマッチ開始
			PKMATCH_END		= 8,	// PKマッチ終了
			PKMATCH_GOAL	= 9,	// PKマッチゴール
			PKMATCH_NEXT_KICKER	= 10,	// PKマッチ次の蹴り手
			HP				= 11,	// 射程角度閾値の変更
			INJURY			= 12,	// 負傷演出
			FOUL_CARD		= 13,	// 反則カード
			KICKEDOUT_PLAY	= 14,	// 退場演出
			MEMBER_CHANGE	= 15,	// 選手交代
			CAPTAIN_CHANGE	= 16,	// キャプテン交代
			BP_DRIBBLE_START	= 17,	// BP ドリブル開始
			BP_DRIBBLE_UPDATE	= 18,	// BP ドリブル更新
			BP_DRIBBLE_END		= 19,	// BP ドリブル終了
			BP_DRIBBLE_STOP		= 20,	// BP ドリブル止まる
			BP_PASS			= 21,	// BP パス
			BP_CLEAR		= 22,	// BP クリア
			BP_SHOOT		= 23,	// BP シュート
			BP_DIRECT_PASS	= 24,	// BP ダイレクトパス
			BP_DIRECT_CLEAR	= 25,	// BP ダイレクトクリア
			BP_DIRECT_SHOOT	= 26,	// BP ダイレクトシュート
			BP_TRAP			= 27,	// BP トラップ
			MOVE_START		= 28,	// 移動開始
			MOVE_UPDATE		= 29,	// 移動更新
			MOVE_END		= 30,	// 移動終了
			MOVE_STOP		= 31,	// 移動停止	
			MOVE_STYLE		= 32,	// 移動スタイル
			MOVE_YOROKE		= 33,	// 移動よろけ
			MOVE_SLIDING	= 34,	// 移動スライディング
			MOVE_TRAP_LOW	= 35,	// 移動トラップ低
			MOVE_TRAP_MID	= 36,	// 移動トラップ中
			MOVE_TRAP_HIGH	= 37,	// 移動トラップ高
			LOOKAT_LOCK		= 38,	// ボールを見る固定
			LOOKAT_UNLOCK	= 39,	// ボールを見る解除
			ACTION_BEGIN	= 40,	// アクション開始
			ACTION_END		= 41,	// アクション終了
			GK_HAND			= 42,	// キーパー手キャッチ
			GK_FOOT			= 43,	// キーパー足キャッチ
			GK_THROW		= 44,	// キーパースローアウト
			GK_PUNTKICK		= 45,	// キーパーキック
			BALLKICK_GROUNDER	= 46,// ボール蹴り グランダー
			BALLKICK_FLY		= 47,// ボール蹴り  フライ
			BALLKICK_DRIVE		= 48,// ボール蹴り  ドライブ
			BALLKICK_NOROTATE	= 49,// ボール蹴り  フライ（回転なし）
			BALLKICK_HOOK		= 50,// ボール蹴り  フック
			BALLKICK_SLICE		= 51,// ボール蹴り  スライス
			BALLKICK_TRICK		= 52,// ボール蹴り  トリック
			BALLHOLD		= 53,// ボールを保持
			BALLDIRECT		= 54,// ボールをダイレクトモードに
			BALLCATCH		= 55,// ボールをキャッチモードに
			BALLPUNCHING	= 56,// ボールをパンチングモードに
			MATCHUP_BP_WIN		= 57,// マッチアップボール奪取
			MATCHUP_BP_LOSE		= 58,// マッチアップボール喪失
			MATCHUP_POINT		= 59,// マッチアップポイント表示
			EXCITEMENT_ADD		= 60,// 盛り上がりゲージの増減
			SPSKILL_EFFECT_START	= 61,// 必殺技演出開始
			SPSKILL_EFFECT_END		= 62,// 必殺技演出終了
			KNACK_EFFECT			= 63,// 技巧の演出
			OFFSIDE_LINE			= 64,// オフサイドラインの描画
			VS_CHALLENGE_COMPLETED	= 65,// VSチャレンジ達成状態の表示
			SOUND_CHANT_START		= 66,// SE チャント開始
			SOUND_CHANT_END			= 67,// SE チャント終了
			SOUND_COMMENTARY		= 68,// SE 実況
			SOUND_AUDIENCE_START	= 69,// SE 歓声
			SOUND_AUDIENCE_END		= 70,// SE 歓声終了
			ANIM_BEGIN		= 71,// アニメーション再生開始
			ANIM_HIT		= 72,// アニメーション再生、ヒット
			ANIM_END		= 73,// アニメーション再生終了

			/// <summary>
			/// This is the largest value that fits OPCODE_MASK, so it can never clash with a real
			/// opcode below OPCODE_NUM.
			/// </summary>
			OPCODE_END		= 1023,		// キュー終了
		}

		// プライベート
		const int OPCODE_MASK		= 0x3ff;
		const int PLAYER_SHIFT		= 10;
		const int PLAYER_MASK		= 0x1f;
		const int SIDE_SHIFT		= 15;
		const int SIDE_MASK			= 1;
	}

	//--------------------------------
	// プレー
	//--------------------------------
	public enum SetPlay:int
	{
		INPLAY = 0,
		KICKOFF,
		THROWIN,
		CK,
		GK,
		FK_DIRECT,
		FK_INDIRECT,
		PK,
		/// <summary>
		/// Value 9 is set explicitly, leaving 8 unused. SETPLAY_NUM = 10 covers indices 0 through
		/// 9.
		/// </summary>
		MATCH_END = 9,	// 現行のゲームでは使用される事はないはず
	}

	//--------------------------------
	// アウトオブプレー
	//--------------------------------
	public enum OutOfPlay:int
	{
		/// <summary>
		/// The values run 0 to 9, which is the 10 counted by OUTOFPLAY_NUM.
		/// </summary>
		NONE = 0,
		GOAL,
		OWN_GOAL,
		MY_GOALLINE_OUT,
		ENEMY_GOALLINE_OUT,
		TOUCHLINE_OUT,
		FOUL,
		OFFSIDE,
		TIMEUP_1ST_HALF,
		TIMEUP_2ND_HALF,
	}

	//--------------------------------
	// 移動スタイル
	//--------------------------------
	public enum MoveStyle:int
	{
		ACTIONMOVE = 0,
		STOP,
		WALK,
		RUN,
		DASH,
		SKILLDASH,
		KANI,
		CUTIN,
		STRAIGHT_DRIBBLE,
		CHASING,
		GK_MOVE,
		GK_DASH,
		GK_IDLE,
		THROWIN_IDLE,
		OF_WALL_IDLE,
		DF_WALL_IDLE,
		ANIMMOVE,
	}

	//--------------------------------
	// トラップ・ダイレクトプレーの高さ
	//--------------------------------
	public enum TrapDirectHeight:int
	{
		/// <summary>
		/// The four values match TRAPDIRECT_HEIGHT_NUM.
		/// </summary>
		GROUNDER = 0,
		VOLLEY,
		HEADING,
		JUMPING_HEAD,
	};


	//--------------------------------
	// AI・キューの取得
	//--------------------------------
	[DllImport("s2match_0001")]
		extern private static uint v0001_GetAIQueue( [In, Out] ref s2mAIQueueArray aiQueueArray );

	/// <summary>
	/// Both libraries fill the same s2mAIQueueArray layout, so the struct cannot change for one
	/// version only.
	/// </summary>
	[DllImport("s2match_0002")]
		extern private static uint v0002_GetAIQueue( [In, Out] ref s2mAIQueueArray aiQueueArray );

	public static uint s2mGetAIQueue( [In, Out] ref s2mAIQueueArray aiQueueArray )
	{
		// Any version other than 2, including unknown ones, falls back to the version 1 library.
		switch( S2MatchAIVersion.AIVersion )
		{
		default:
		case 1:return v0001_GetAIQueue( ref aiQueueArray );
		case 2:return v0002_GetAIQueue( ref aiQueueArray );
		}
	}


	//--------------------------------
	// PRIVATE.
	//--------------------------------

	// オペコード毎のオペランドの数
	private static int[] s_anOprandNum = new int[s2mAIQueue.OPCODE_NUM]
	{
		0,		// NONE
		0,		// MATCH_START
		0,		// MATCH_END
		1,		// SCENE_START
		3,		// SCENE_END
		0,		// INPLAY
		0,		// OUTOFPLAY
		0,		// PKMATCH_START
		0,		// PKMATCH_END
		1,		// PKMATCH_GOAL
		2,		// PKMATCH_NEXT_KICKER
		1,		// HP
		1,		// INJURY
		1,		// FOUL_CARD
		0,		// KICKEDOUT_PLAY
		1,		// MEMBER_CHANGE
		1,		// CAPTAIN_CHANGE
		3,		// BP_DRIBBLE_START
		3,		// BP_DRIBBLE_UPDATE
		0,		// BP_DRIBBLE_END
		3,		// BP_DRIBBLE_STOP
		1,		// BP_PASS
		1,		// BP_CLEAR
		0,		// BP_SHOOT
		2,		// BP_DIRECT_PASS
		1,		// BP_DIRECT_CLEAR
		1,		// BP_DIRECT_SHOOT
		1,		// BP_TRAP
		3,		// MOVE_START
		3,		// MOVE_UPDATE
		0,		// MOVE_END
		3,		// MOVE_STOP
		1,		// MOVE_STYLE
		0,		// MOVE_YOROKE
		0,		// MOVE_SLIDING
		0,		// MOVE_TRAP_LOW
		0,		// MOVE_TRAP_MID
		0,		// MOVE_TRAP_HIGH
		2,		// LOOKAT_LOCK
		0,		// LOOKAT_UNLOCK
		1,		// ACTION_BEGIN
		0,		// ACTION_END
		5,		// GK_HAND
		5,		// GK_FOOT
		1,		// GK_THROW
		1,		// GK_PUNTKICK
		5,		// BALLKICK_GROUNDER
		5,		// BALLKICK_FLY
		5,		// BALLKICK_DRIVE
		5,		// BALLKICK_NOROTATE
		5,		// BALLKICK_HOOK
		5,		// BALLKICK_SLICE
		5,		// BALLKICK_TRICK
		3,		// BALLHOLD
		3,		// BALLDIRECT
		3,		// BALLCATCH
		5,		// BALLPUNCHING
		2,		// MATCHUP_BP_WIN
		2,		// MATCHUP_BP_LOSE
		5,		// MATCHUP_POINT
		4,		// EXCITEMENT_ADD
		2,		// SPSKILL_EFFECT_START
		0,		// SPSKILL_EFFECT_END
		3,		// KNACK_EFFECT
		1,		// OFFSIDE_LINE
		2,		// VS_CHALLENGE_COMPLETED
		1,		// SOUND_CHANT_START
		1,		// SOUND_CHANT_END
		2,		// SOUND_COMMENTARY
		1,		// SOUND_AUDIENCE_START
		1,		// SOUND_AUDIENCE_END
		5,		// ANIM_BEGIN
		5,		// ANIM_HIT
		5,		// ANIM_END
	};
};
