/*
 * Gathers the game's fixed numbers and enumerations into one static class, with one nested static
 * class per feature area such as cards, matches, leagues, stores and users. Nothing here holds
 * state or has methods. Every member is a const or an enum value, so callers read them directly,
 * and C# copies each const's value into the calling code when that code is compiled. Most enums
 * come with a COUNT, MIN_VALUE and MAX_VALUE triple. COUNT is the number of distinct values, and
 * MIN and MAX are the smallest and largest values. For enums with gaps, COUNT is therefore less
 * than MAX − MIN + 1.
 */
using UnityEngine;

/// <summary>
/// Nested names repeat across areas (CAT, SIDE, RANK, SIZE, STATE), and same-named enums often
/// number their members differently. Qualify them fully, such as CSDEF.TEAM.SIDE against
/// CSDEF.KNACK.SIDE, and never cast one into the other on the strength of the shared name.
/// </summary>
public static class CSDEF
{
	public static class ANNOUNCEMENT
	{
		/// <summary>
		/// For a gap-free enum like DISP_FREQ_CAT, the values run 0..3 and COUNT is 4 = 3 − 0 + 1.
		/// An array of length COUNT can then be indexed directly by the enum value.
		/// </summary>
		public const int DISP_FREQ_CAT_COUNT = 4;
		public const int DISP_FREQ_CAT_MIN_VALUE = 0;
		public const int DISP_FREQ_CAT_MAX_VALUE = 3;

		public enum DISP_FREQ_CAT
		{
			NONE = 0,
			ONLY_ONCE = 1,
			DAILY = 2,
			EVERY_STARTUP = 3,
		}

		public const int DISP_CAT_COUNT = 3;
		public const int DISP_CAT_MIN_VALUE = 0;
		public const int DISP_CAT_MAX_VALUE = 2;

		public enum DISP_CAT
		{
			WEB = 0,
			LWF = 1,
			MOVIE = 2,
			/// <summary>
			/// WEBPAGE is an alias with the same value 0 as WEB, and COUNT counts that value once.
			/// A switch cannot list both as case labels, and ToString on 0 may return either name.
			/// </summary>
			WEBPAGE = WEB,
		}
	}

	public static class CAMPAIGN
	{
		/// <summary>
		/// CAMPAIGN.CAT has 5 values spread over 0..8. An array sized CAT_COUNT and indexed by
		/// value would run past its end at REWARD (6) and DISCOUNT_MONEY (8). A MIN..MAX range
		/// check lets 2, 4, 5 and 7 through, and none of these names a member.
		/// </summary>
		public const int CAT_COUNT = 5;
		public const int CAT_MIN_VALUE = 0;
		public const int CAT_MAX_VALUE = 8;

		public enum CAT
		{
			NONE = 0,
			EPP_BONUS = 1,
			CONSUME_GP_BONUS = 3,
			REWARD = 6,
			DISCOUNT_MONEY = 8,
		}
	}

	public static class CARD
	{
		public const int MIN_RARITY = 1;
		public const int MAX_RARITY = 5;
		public const int MIN_GRADE = 40;
		public const int MAX_GRADE = 999;
		/// <summary>
		/// The rates rise 20, 80, 100 in the same order as ROLE_APPROPRIATENESS NONE (0), NORMAL
		/// (1), GOOD (2), whose names they share. Nothing here ties the two together, so going from
		/// the enum to a rate needs an explicit mapping. POS_APT_RATE_SUB equals the GOOD rate of
		/// 100.
		/// </summary>
		public const int POS_APT_RATE_NONE = 20;
		public const int POS_APT_RATE_NORMAL = 80;
		public const int POS_APT_RATE_GOOD = 100;
		public const int POS_APT_RATE_SUB = 100;
		public const int KNACK_BONUS_BASE = 5;
		public const int LIMIT_BREAK_MAX = 10;
		public const int TRAINING_SUITABLE_RATE = 150;

		public const int LIMIT_BREAK_RARE_PT_COST = 50000;

		/// <summary>
		/// The table has one value per rarity from MIN_RARITY 1 to MAX_RARITY 5, and rarity 5 has
		/// two entries, LOW and HIGH. SELL_RARE_PT_HIGH_GRADE, 96, lies inside the
		/// MIN_GRADE..MAX_GRADE span of 40 to 999.
		/// </summary>
		public const int SELL_RARE_PT_RARITY_1 = 1;
		public const int SELL_RARE_PT_RARITY_2 = 1;
		public const int SELL_RARE_PT_RARITY_3 = 100;
		public const int SELL_RARE_PT_RARITY_4 = 500;
		public const int SELL_RARE_PT_RARITY_5_LOW = 10000;
		public const int SELL_RARE_PT_RARITY_5_HIGH = 50000;
		public const int SELL_RARE_PT_HIGH_GRADE = 96;

		/// <summary>
		/// The values rise 100, 101, 102, 103, 105, 110, so the steps widen at the top. The single
		/// step from 4 to 5 is 5, which equals the whole rise from 0 to 4.
		/// </summary>
		public const int EPLEVEL_RATE_0 = 100;
		public const int EPLEVEL_RATE_1 = 101;
		public const int EPLEVEL_RATE_2 = 102;
		public const int EPLEVEL_RATE_3 = 103;
		public const int EPLEVEL_RATE_4 = 105;
		public const int EPLEVEL_RATE_5 = 110;

		public const int ROLE4_COUNT = 5;
		public const int ROLE4_MIN_VALUE = 0;
		public const int ROLE4_MAX_VALUE = 4;

		/// <summary>
		/// ROLE4 and ROLE agree only on NONE (0) and GK (1). ROLE4.DF is 2, the same value as
		/// ROLE.CB, and ROLE4.MF is 3, the same as ROLE.RSB. Turning a ROLE into a ROLE4 therefore
		/// needs an explicit mapping, because a cast does not work.
		/// </summary>
		public enum ROLE4
		{
			NONE = 0,
			GK = 1,
			DF = 2,
			MF = 3,
			FW = 4,
		}

		public const int ROLE_COUNT = 14;
		public const int ROLE_MIN_VALUE = 0;
		public const int ROLE_MAX_VALUE = 13;

		public enum ROLE
		{
			NONE = 0,
			GK = 1,
			CB = 2,
			RSB = 3,
			LSB = 4,
			DMF = 5,
			RMF = 6,
			LMF = 7,
			CMF = 8,
			OMF = 9,
			RWG = 10,
			LWG = 11,
			ST = 12,
			CF = 13,
		}

		public const int ROLE_APPROPRIATENESS_COUNT = 3;
		public const int ROLE_APPROPRIATENESS_MIN_VALUE = 0;
		public const int ROLE_APPROPRIATENESS_MAX_VALUE = 2;

		public enum ROLE_APPROPRIATENESS
		{
			NONE = 0,
			NORMAL = 1,
			GOOD = 2,
		}

		public const int TEAM_ROLE_COUNT = 5;
		public const int TEAM_ROLE_MIN_VALUE = 0;
		public const int TEAM_ROLE_MAX_VALUE = 4;

		public enum TEAM_ROLE
		{
			NONE = 0,
			CAPTAIN = 1,
			FK = 2,
			CK = 3,
			PK = 4,
		}

		public const int PARAM_COUNT = 7;
		public const int PARAM_MIN_VALUE = 0;
		public const int PARAM_MAX_VALUE = 6;

		/// <summary>
		/// PARAM_COUNT 7 includes NONE. An array indexed by PARAM value has slot 0 for NONE and
		/// slots 1..6 for the six named parameters.
		/// </summary>
		public enum PARAM
		{
			NONE = 0,
			OFFENSE = 1,
			TECHNIQUE = 2,
			STAMINA = 3,
			DEFENSE = 4,
			POWER = 5,
			SPEED = 6,
		}

		public const int EX_PARAM_COUNT = 38;
		public const int EX_PARAM_MIN_VALUE = 0;
		public const int EX_PARAM_MAX_VALUE = 37;

		/// <summary>
		/// EX_PARAM is gap-free from 0 to 37, so its 38 values are NONE plus 37 named entries, and
		/// indexing by value fits an array of EX_PARAM_COUNT.
		/// </summary>
		public enum EX_PARAM
		{
			NONE = 0,
			SHOOT_RANGE = 1,
			SHORT_SHOOT_RANGE = 2,
			MIDDLE_SHOOT_RANGE = 3,
			LONG_SHOOT_RANGE = 4,
			PASS_RANGE = 5,
			FEED_RANGE = 6,
			CROSS_RANGE = 7,
			DASH_SPEED = 8,
			DRIBBLE_SPEED = 9,
			OFFENSE_SENSE = 10,
			DEFENSE_SENSE = 11,
			GK_SENSE = 12,
			PK_KICKER_SENSE = 13,
			PK_SAVING_SENSE = 14,
			SHOOT_MIND = 15,
			SHORT_SHOOT_MIND = 16,
			MIDDLE_SHOOT_MIND = 17,
			LONG_SHOOT_MIND = 18,
			DRIBBLE_MIND = 19,
			PASS_MIND = 20,
			FEED_MIND = 21,
			CROSS_MIND = 22,
			DIRECTPLAY_MIND = 23,
			SUPPORT_MIND = 24,
			SHOOT_PRECISION = 25,
			SHORT_SHOOT_PRECISION = 26,
			MIDDLE_SHOOT_PRECISION = 27,
			LONG_SHOOT_PRECISION = 28,
			PASS_PRECISION = 29,
			FEED_PRECISION = 30,
			CROSS_PRECISION = 31,
			DRIBBLE_PRECISION = 32,
			TECHNIQUE = 33,
			PHYSICAL = 34,
			CONDITION_STABILITY = 35,
			FIELD_OF_VIEW = 36,
			INJURY_RESIST = 37,
		}

		public const int SPSKILL_COUNT = 3;
		public const int SPSKILL_MIN_VALUE = 0;
		public const int SPSKILL_MAX_VALUE = 2;

		/// <summary>
		/// SPSKILL indexes start at 0, with IDX_1 = 0, while KNACK reserves 0 for BONUS and starts
		/// IDX_1 at 1. The third special skill is therefore index 2 and the third knack index 3.
		/// KNACK_COUNT 4 includes the bonus slot.
		/// </summary>
		public enum SPSKILL
		{
			IDX_1 = 0,
			IDX_2 = 1,
			IDX_3 = 2,
		}

		public const int KNACK_COUNT = 4;
		public const int KNACK_MIN_VALUE = 0;
		public const int KNACK_MAX_VALUE = 3;

		public enum KNACK
		{
			BONUS = 0,
			IDX_1 = 1,
			IDX_2 = 2,
			IDX_3 = 3,
		}

		public const int FOOT_COUNT = 3;
		public const int FOOT_MIN_VALUE = 0;
		public const int FOOT_MAX_VALUE = 2;

		public enum FOOT
		{
			NONE = 0,
			RIGHT = 1,
			LEFT = 2,
		}

		public const int TYPE_COUNT = 6;
		public const int TYPE_MIN_VALUE = 0;
		public const int TYPE_MAX_VALUE = 5;

		public enum TYPE
		{
			NONE = 0,
			TECHNIQUE = 1,
			POWER = 2,
			SPEED = 3,
			STAMINA = 4,
			BALANCE = 5,
		}

		public const int SIZE_COUNT = 7;
		public const int SIZE_MIN_VALUE = 0;
		public const int SIZE_MAX_VALUE = 6;

		public enum SIZE
		{
			NONE = 0,
			SMALL = 1,
			MIDDLE = 2,
			LARGE = 3,
			MATCH_FRONT = 4,
			MATCH_BACK = 5,
			MATCH_BUSTUP = 6,
		}

		public const int TRAINING_RESULT_COUNT = 4;
		public const int TRAINING_RESULT_MIN_VALUE = 0;
		public const int TRAINING_RESULT_MAX_VALUE = 3;

		public enum TRAINING_RESULT
		{
			NONE = 0,
			SUCCESS = 1,
			GREAT_SUCCESS = 2,
			ULTRA_SUCCESS = 3,
		}

		public const int DISP_NG_STATE_COUNT = 2;
		public const int DISP_NG_STATE_MIN_VALUE = 0;
		public const int DISP_NG_STATE_MAX_VALUE = 1;

		public enum DISP_NG_STATE
		{
			NONE = 0,
			NG = 1,
		}
	}

	/// <summary>
	/// MATCH_MEMBER_MAX casts TEAM.MEMBER.MAX to int, giving 18, because a C# enum value does not
	/// convert implicitly to int. TEAM is declared further down, which is allowed because C#
	/// resolves constants regardless of declaration order.
	/// </summary>
	public static class CONST
	{
		/// <summary>Players per side in a match (TEAM.MEMBER.MAX).</summary>
		public const int MATCH_MEMBER_MAX = (int)TEAM.MEMBER.MAX;
	}

	public static class COIN_STORE
	{
		public const int STORE_ID_COUNT = 6;
		public const int STORE_ID_MIN_VALUE = 0;
		public const int STORE_ID_MAX_VALUE = 6;

		/// <summary>
		/// STORE_ID covers 0, 1, 2, 3, 5 and 6, and ST_NONE is an alias of NONE. COUNT 6 counts
		/// distinct values only. Value 4 is unused, so (STORE_ID)4 compiles and passes a MIN..MAX
		/// check but names no member.
		/// </summary>
		public enum STORE_ID
		{
			NONE = 0,
			LEAGUE = 1,
			FRIEND = 2,
			EM = 3,
			TM = 5,
			VS = 6,
			ST_NONE = NONE,
		}
	}

	public static class DECK
	{
		public const int CAT_COUNT = 4;
		public const int CAT_MIN_VALUE = 0;
		public const int CAT_MAX_VALUE = 3;

		public enum CAT
		{
			NONE = 0,
			NORMAL = 1,
			LEAGUE_1 = 2,
			LEAGUE_2 = 3,
		}
	}

	public static class EM
	{
		public const int EM_ID_NORMAL = 1;

		public const int DIFFICULTY_COUNT = 4;
		public const int DIFFICULTY_MIN_VALUE = 0;
		public const int DIFFICULTY_MAX_VALUE = 3;

		public enum DIFFICULTY
		{
			NONE = 0,
			EASY = 1,
			NORMAL = 2,
			HARD = 3,
		}

		public const int GROUP_MATCH_STATE_COUNT = 4;
		public const int GROUP_MATCH_STATE_MIN_VALUE = 0;
		public const int GROUP_MATCH_STATE_MAX_VALUE = 99;

		/// <summary>
		/// DESTROYED at 99 makes MAX_VALUE 99 while COUNT stays 4. Any value from 3 to 98 passes a
		/// MIN..MAX check without naming a member.
		/// </summary>
		public enum GROUP_MATCH_STATE
		{
			NONE = 0,
			WAITING_FOR_READY_HOST = 1,
			SECOND_POLLING_OK = 2,
			DESTROYED = 99,
		}

		public const int EPP_CALC_GRADE_COUNT = 9;
		public const int EPP_CALC_GRADE_MIN_VALUE = 0;
		public const int EPP_CALC_GRADE_MAX_VALUE = 8;

		/// <summary>
		/// The values rise in the order listed, from C (1) to S_PLUS (8), so comparing values
		/// follows that order. For example, B_PLUS (4) &lt; A (5).
		/// </summary>
		public enum EPP_CALC_GRADE
		{
			NONE = 0,
			C = 1,
			C_PLUS = 2,
			B = 3,
			B_PLUS = 4,
			A = 5,
			A_PLUS = 6,
			S = 7,
			S_PLUS = 8,
		}
	}

	public static class EMBLEM
	{
		public const int TYPE_COUNT = 3;
		public const int TYPE_MIN_VALUE = 0;
		public const int TYPE_MAX_VALUE = 2;

		public enum TYPE
		{
			NONE = 0,
			SPRITE = 1,
			FLASH = 2,
		}
	}

	public static class ERRORS
	{
		public const int ERROR_DIALOG_ID_COUNT = 2;
		public const int ERROR_DIALOG_ID_MIN_VALUE = 0;
		/// <summary>
		/// The error dialog ID range is 0..999 with only two defined values, 0 and 999. A range
		/// check accepts 1..998 even though none of them is a member.
		/// </summary>
		public const int ERROR_DIALOG_ID_MAX_VALUE = 999;
		public const int ERROR_DIALOG_BTN_MODE_COUNT = 5;
		public const int ERROR_DIALOG_BTN_MODE_MIN_VALUE = 0;
		public const int ERROR_DIALOG_BTN_MODE_MAX_VALUE = 4;

		public enum ERROR_DIALOG_BTN_MODE
		{
			NONE = 0,
			RETRY = 1,
			MOVE = 2,
			OPENURL = 3,
			MOVE_BY_SCRIPT = 4,
		}

		public enum ERROR_DIALOG_ID
		{
			NONE = 0,
			TANAKATEST = 999,
		}
	}

	public static class FORMATION
	{
		/// <summary>
		/// Its single member takes its value from TEAM.MEMBER.START_MAX, 11, and follows it on
		/// recompile. Against TEAM.MEMBER.MAX of 18, this leaves 18 − 11 = 7 slots after it.
		/// </summary>
		public enum POSITION_NO
		{
			/// <summary>Positions on the pitch; deck slots from here on are subs.</summary>
			MAX = TEAM.MEMBER.START_MAX,
		}
	}

	public static class GACHA
	{
		public const int COUNTER_RESET_CAT_COUNT = 4;
		public const int COUNTER_RESET_CAT_MIN_VALUE = 0;
		public const int COUNTER_RESET_CAT_MAX_VALUE = 3;

		public enum COUNTER_RESET_CAT
		{
			NONE = 0,
			REPEAT_LAST_TIME = 1,
			REPEAT_LAST_LAP = 2,
			BACK_TO_FIRST_LAP = 3,
		}

		public const int GACHA_EFFECT_CAT_COUNT = 11;
		public const int GACHA_EFFECT_CAT_MIN_VALUE = 0;
		public const int GACHA_EFFECT_CAT_MAX_VALUE = 10;

		/// <summary>
		/// GACHA_EFFECT_CAT is gap-free from 0 to 10. COUNT 11 is NONE plus ten effects, and every
		/// value in MIN..MAX is a member.
		/// </summary>
		public enum GACHA_EFFECT_CAT
		{
			NONE = 0,
			BALL_RARITY_DOWN = 1,
			ALL_BALL_RARITY_CHANGE = 2,
			RAINBOW_TELOP = 3,
			LEFT_FOOT_SHOOT_FROM_RIGHTSIDE = 4,
			LEFT_FOOT_SHOOT_FROM_LEFTSIDE = 5,
			GOLDEN_KICKER = 6,
			VOICE_BALLFLYING_1 = 7,
			VOICE_BALLFLYING_2 = 8,
			VOICE_WHITEOUT_1 = 9,
			VOICE_WHITEOUT_2 = 10,
		}
	}

	public static class HEATMAP
	{
		/// <summary>
		/// The grid is 19 × 13 = 247 cells. The cell range MIN..MAX of 0..255 is exactly the range
		/// of a byte, so one byte per cell holds any allowed value.
		/// </summary>
		public const int X_SIZE = 19;
		public const int Z_SIZE = 13;
		public const int MIN = 0;
		public const int MAX = 255;
	}

	public static class HOME
	{
		public const int BANNER_TOUCH_EVENT_CAT_COUNT = 4;
		public const int BANNER_TOUCH_EVENT_CAT_MIN_VALUE = 0;
		public const int BANNER_TOUCH_EVENT_CAT_MAX_VALUE = 3;

		public enum BANNER_TOUCH_EVENT_CAT
		{
			NONE = 0,
			TRANSITION = 1,
			OPEN_WEBVIEW = 2,
			OPEN_WEB_BROWSER = 3,
		}

		public const int PROC_CAT_COUNT = 2;
		public const int PROC_CAT_MIN_VALUE = 0;
		public const int PROC_CAT_MAX_VALUE = 1;

		/// <summary>
		/// PROC_CAT has no NONE member, so default(PROC_CAT), an unset field, reads as NORMAL (0).
		/// </summary>
		public enum PROC_CAT
		{
			NORMAL = 0,
			FEST = 1,
		}
	}

	public static class HOME_BANNER
	{
		/// <summary>
		/// HOME_BANNER.DISP_POS and RESULT_LOADER.REWARDPOPUPID come without a COUNT/MIN/MAX
		/// triple, so no bounds constants exist for them here.
		/// </summary>
		public enum DISP_POS
		{
			NONE = 0,
			TOP_LEFT = 1,
		}
	}

	public static class ITEM
	{
		/// <summary>
		/// SP_MATCH_UNLOCK_ITEM_ID (1) and CATE.SP_MATCH_UNLOCK (4) are separate values despite
		/// their similar names. One is used as an item ID and the other is a category value, and
		/// they are not interchangeable.
		/// </summary>
		public const int SP_MATCH_UNLOCK_ITEM_ID = 1;
		public const int SP_MATCH_UNLOCK_MINUTES = 30;

		public const int CATE_COUNT = 5;
		public const int CATE_MIN_VALUE = 0;
		public const int CATE_MAX_VALUE = 4;

		public enum CATE
		{
			NONE = 0,
			PARAM_RECOVERY = 1,
			SP_SKILL_MATERIAL = 2,
			CARD_EXP = 3,
			SP_MATCH_UNLOCK = 4,
			/// <summary>
			/// TRAIN_SUPPORT_CARD aliases CARD_EXP at 3, so CATE_COUNT 5 counts that value once.
			/// </summary>
			TRAIN_SUPPORT_CARD = CARD_EXP,
		}

		public const int RECOVERY_PARAM_CAT_COUNT = 3;
		public const int RECOVERY_PARAM_CAT_MIN_VALUE = 0;
		public const int RECOVERY_PARAM_CAT_MAX_VALUE = 2;

		public enum RECOVERY_PARAM_CAT
		{
			NONE = 0,
			GP = 1,
			BP = 2,
		}

		public const int RECOVERY_VALUE_CAT_COUNT = 3;
		public const int RECOVERY_VALUE_CAT_MIN_VALUE = 0;
		public const int RECOVERY_VALUE_CAT_MAX_VALUE = 2;

		public enum RECOVERY_VALUE_CAT
		{
			NONE = 0,
			RATE = 1,
			FIXED_VALUE = 2,
		}

		public const int USE_RECOVERY_ITEM_RESULT_COUNT = 3;
		public const int USE_RECOVERY_ITEM_RESULT_MIN_VALUE = 0;
		public const int USE_RECOVERY_ITEM_RESULT_MAX_VALUE = 2;

		/// <summary>
		/// USE_RECOVERY_ITEM_RESULT has the same names and values (0..2) as STORE.RECOVERY_RESULT,
		/// so casting between them keeps the name. SUCCESS is 0 and is therefore also the default
		/// value.
		/// </summary>
		public enum USE_RECOVERY_ITEM_RESULT
		{
			SUCCESS = 0,
			UNUSED = 1,
			EXCESS = 2,
		}
	}

	public static class KNACK
	{
		/// <summary>
		/// The match-time values are distinct powers of two, so several periods fit in one int. For
		/// example, FIRST_HALF | SECOND_HALF = 1 | 4 = 5, and (5 &amp; MATCH_TIME_SECOND_HALF) != 0
		/// tests for the second half. MATCH.HALF numbers periods differently: its SECOND_ADDITIONAL
		/// is 5, but the flag here is 8, so a HALF value cannot be used as a flag directly.
		/// </summary>
		public const int MATCH_TIME_NONE = 0;
		public const int MATCH_TIME_FIRST_HALF = 1;
		public const int MATCH_TIME_FIRST_ADDITIONAL = 2;
		public const int MATCH_TIME_SECOND_HALF = 4;
		public const int MATCH_TIME_SECOND_ADDITIONAL = 8;
		public const int MATCH_TIME_PK_MATCH = 16;

		public const int SCORE_DIFF_COUNT = 4;
		public const int SCORE_DIFF_MIN_VALUE = 0;
		public const int SCORE_DIFF_MAX_VALUE = 3;

		public enum SCORE_DIFF
		{
			NONE = 0,
			EVEN = 1,
			LEAD = 2,
			BEHIND = 3,
		}

		public const int SUB_COUNT = 3;
		public const int SUB_MIN_VALUE = 0;
		public const int SUB_MAX_VALUE = 2;

		public enum SUB
		{
			NONE = 0,
			START_MEMBER = 1,
			SUB_MEMBER = 2,
		}

		public const int TOTAL_PARAM_COUNT = 3;
		public const int TOTAL_PARAM_MIN_VALUE = 0;
		public const int TOTAL_PARAM_MAX_VALUE = 2;

		public enum TOTAL_PARAM
		{
			NONE = 0,
			ENEMY_IS_LOWER = 1,
			ENEMY_IS_GREATER = 2,
		}

		public const int SIDE_COUNT = 3;
		public const int SIDE_MIN_VALUE = 0;
		public const int SIDE_MAX_VALUE = 2;

		/// <summary>
		/// KNACK.SIDE has NONE = 0, HOME = 1 and AWAY = 2, while TEAM.SIDE has HOME = 0 and AWAY =
		/// 1. The same name is therefore one higher here; for example, TEAM.SIDE.AWAY (1) matches
		/// KNACK.SIDE.AWAY (2).
		/// </summary>
		public enum SIDE
		{
			NONE = 0,
			HOME = 1,
			AWAY = 2,
		}

		public const int MODE_LIMIT_NUM = 5;
		public const int TARGET_PARAM_NUM = 5;

		public const int TARGET_PARAM_VALUE_CAT_COUNT = 5;
		public const int TARGET_PARAM_VALUE_CAT_MIN_VALUE = 0;
		public const int TARGET_PARAM_VALUE_CAT_MAX_VALUE = 4;

		/// <summary>
		/// The plain kinds FIXED_VALUE (1) and RATE (2) are followed by their BY_SCORE_DIFF forms
		/// in the same order at 3 and 4. Subtracting 2 from a BY_SCORE_DIFF value gives the plain
		/// value of the same name; for example, 4 − 2 = 2 = RATE.
		/// </summary>
		public enum TARGET_PARAM_VALUE_CAT
		{
			NONE = 0,
			FIXED_VALUE = 1,
			RATE = 2,
			FIXED_VALUE_BY_SCORE_DIFF = 3,
			RATE_BY_SCORE_DIFF = 4,
		}

		public const int TARGET_PARAM_CAT_1_COUNT = 6;
		public const int TARGET_PARAM_CAT_1_MIN_VALUE = 0;
		public const int TARGET_PARAM_CAT_1_MAX_VALUE = 5;

		public enum TARGET_PARAM_CAT_1
		{
			NONE = 0,
			CARD_PARAM = 1,
			CARD_HIDDEN_PARAM = 2,
			STAMINA = 3,
			EP = 4,
			SPSKILL = 5,
		}

		public const int SIZE_COUNT = 3;
		public const int SIZE_MIN_VALUE = 0;
		public const int SIZE_MAX_VALUE = 2;

		/// <summary>
		/// KNACK.SIZE.LARGE is 2, while CARD.SIZE.LARGE is 3, so the two SIZE enums cannot be cast
		/// into each other.
		/// </summary>
		public enum SIZE
		{
			NONE = 0,
			SMALL = 1,
			LARGE = 2,
		}
	}

	public static class LEAGUE
	{
		/// <summary>
		/// MATCH_SETTING_ID 11 equals SP_LEAGUE.MATCH_SETTING_ID, but the two are separate
		/// constants, and changing one leaves the other unchanged.
		/// </summary>
		public const int UNLOCK_USER_LV = 10;
		public const int MATCH_SETTING_ID = 11;
		public const int CAT_COUNT = 4;
		public const int CAT_MIN_VALUE = 0;
		public const int CAT_MAX_VALUE = 3;

		public enum CAT
		{
			NONE = 0,
			NORMAL = 1,
			GP = 2,
			OPEN = 3,
		}

		public const int CARD_RANKING_CAT_COUNT = 4;
		public const int CARD_RANKING_CAT_MIN_VALUE = 0;
		public const int CARD_RANKING_CAT_MAX_VALUE = 3;

		public enum CARD_RANKING_CAT
		{
			NONE = 0,
			SCORER = 1,
			ASSIST = 2,
			MVP = 3,
		}

		public const int DIV_COUNT = 10;
		public const int DIV_MIN_VALUE = 0;
		public const int DIV_MAX_VALUE = 18;

		/// <summary>
		/// Division values rise as the division number falls, following DIVn = 19 − n. For example,
		/// DIV3 = 16 and DIV1 = 18 is the largest value. COUNT 10 covers NONE, TRIAL and
		/// DIV8..DIV1, spread over 0..18.
		/// </summary>
		public enum DIV
		{
			NONE = 0,
			TRIAL = 10,
			DIV8 = 11,
			DIV7 = 12,
			DIV6 = 13,
			DIV5 = 14,
			DIV4 = 15,
			DIV3 = 16,
			DIV2 = 17,
			DIV1 = 18,
		}

		public const int STATE_COUNT = 8;
		public const int STATE_MIN_VALUE = 0;
		public const int STATE_MAX_VALUE = 7;

		/// <summary>
		/// LEAGUE.STATE and SP_LEAGUE.STATE match by name and value for 0 and 2..7. Value 1 is INIT
		/// here but BEFORE_LEAGUE there.
		/// </summary>
		public enum STATE
		{
			NONE = 0,
			INIT = 1,
			READY = 2,
			IN_PLAY = 3,
			COLLECT = 4,
			LAST_SEC_FINISHED = 5,
			LAST_COLLECT = 6,
			FINISHED = 7,
		}

		public const int DIV_CHANGE_STATE_COUNT = 3;
		public const int DIV_CHANGE_STATE_MIN_VALUE = 0;
		public const int DIV_CHANGE_STATE_MAX_VALUE = 2;

		public enum DIV_CHANGE_STATE
		{
			NONE = 0,
			AUTO = 1,
			MATCH = 2,
		}
	}

	public static class MAIL
	{
		/// <summary>
		/// ALERT_THRESHOLD and MAIL_BOX_MAX are both 99, but they are separate constants.
		/// </summary>
		public const int ALERT_THRESHOLD = 99;
		public const int MAIL_BOX_MAX = 99;
	}

	public static class MATCH
	{
		public const int TYPE_COUNT = 9;
		public const int TYPE_MIN_VALUE = 0;
		public const int TYPE_MAX_VALUE = 20;

		/// <summary>
		/// MATCH.TYPE has 9 values spread over 0..20, with FRIENDLY as an alias of FRIEND (10).
		/// Values 4..9, 13 and 15..19 pass a MIN..MAX check without naming a member.
		/// </summary>
		public enum TYPE
		{
			NONE = 0,
			CHAMP_ROAD = 1,
			SPECIAL_MATCH = 2,
			TUTORIAL = 3,
			FRIEND = 10,
			PLAY22 = 11,
			TOURNAMENT = 12,
			VS_MODE = 14,
			LEAGUE = 20,
			FRIENDLY = FRIEND,
		}

		public const int WEATHER_COUNT = 5;
		public const int WEATHER_MIN_VALUE = 0;
		public const int WEATHER_MAX_VALUE = 4;

		public enum WEATHER
		{
			NONE = 0,
			DAY = 1,
			NIGHT = 2,
			RAIN = 3,
			SNOW = 4,
		}

		public const int HALF_COUNT = 7;
		public const int HALF_MIN_VALUE = 0;
		public const int HALF_MAX_VALUE = 6;

		public enum HALF
		{
			NONE = 0,
			FIRST = 1,
			FIRST_ADDITIONAL = 2,
			TIME = 3,
			SECOND = 4,
			SECOND_ADDITIONAL = 5,
			END = 6,
		}

		public const int RESULT_COUNT = 4;
		public const int RESULT_MIN_VALUE = 1;
		public const int RESULT_MAX_VALUE = 4;

		/// <summary>
		/// RESULT starts at NONE = 1, and RESULT_MIN_VALUE is 1, so default(RESULT), which is 0, is
		/// not a member and fails a MIN..MAX check.
		/// </summary>
		public enum RESULT
		{
			NONE = 1,
			WIN = 2,
			DRAW = 3,
			LOSE = 4,
		}

		public const int SETPLAY_COUNT = 10;
		public const int SETPLAY_MIN_VALUE = 0;
		public const int SETPLAY_MAX_VALUE = 9;

		public enum SETPLAY
		{
			INPLAY = 0,
			KICKOFF = 1,
			THROWIN = 2,
			CK = 3,
			GK = 4,
			FK_DIRECT = 5,
			FK_INDIRECT = 6,
			PK = 7,
			PK_MATCH = 8,
			MATCHEND = 9,
		}

		public const int FORCE_RESTART_COUNT = 16;
		public const int FORCE_RESTART_MIN_VALUE = 0;
		public const int FORCE_RESTART_MAX_VALUE = 15;

		/// <summary>
		/// FORCE_RESTART has the same names and values as SETPLAY for 0..9 and adds card, injury
		/// and offside entries at 10..15. A SETPLAY cast to FORCE_RESTART keeps its name, but
		/// casting 10..15 the other way gives undefined SETPLAY values.
		/// </summary>
		public enum FORCE_RESTART
		{
			INPLAY = 0,
			KICKOFF = 1,
			THROWIN = 2,
			CK = 3,
			GK = 4,
			FK_DIRECT = 5,
			FK_INDIRECT = 6,
			PK = 7,
			PK_MATCH = 8,
			MATCHEND = 9,
			YELLOW_CARD = 10,
			RED_CARD = 11,
			YELLOW_CARD2 = 12,
			LIGHT_INJURY = 13,
			HEAVY_INJURY = 14,
			OFFSIDE = 15,
		}

		public const int EP_KIND_COUNT = 17;
		public const int EP_KIND_MIN_VALUE = 0;
		public const int EP_KIND_MAX_VALUE = 16;

		public enum EP_KIND
		{
			OTHER = 0,
			SHOOT = 1,
			ASSIST = 2,
			GOAL = 3,
			PASS = 4,
			CROSS = 5,
			DRIBBLE = 6,
			MATCHUPWIN = 7,
			PRESS = 8,
			PASSCUT = 9,
			TRAPBLOCK = 10,
			AIRBLOCK = 11,
			SHOOTBLOCK = 12,
			SAVING = 13,
			SKILL = 14,
			CK = 15,
			INDIRECT_FK = 16,
		}
	}

	public static class MATCH3D
	{
		public const int PLAYER_LABEL_TYPE_COUNT = 5;
		public const int PLAYER_LABEL_TYPE_MIN_VALUE = 0;
		public const int PLAYER_LABEL_TYPE_MAX_VALUE = 4;

		/// <summary>
		/// TEAM_NAME_2 aliases SHORT_TEAM_NAME (1) and LABEL aliases PLAYER_NAME_AND_TEAM_NAME (4).
		/// COUNT 5 counts the distinct values 0..4.
		/// </summary>
		public enum PLAYER_LABEL_TYPE
		{
			NONE = 0,
			SHORT_TEAM_NAME = 1,
			PLAYER_NAME = 2,
			TEAM_NAME = 3,
			PLAYER_NAME_AND_TEAM_NAME = 4,
			TEAM_NAME_2 = SHORT_TEAM_NAME,
			LABEL = PLAYER_NAME_AND_TEAM_NAME,
		}

		public const int PERIOD_OF_TIME_COUNT = 3;
		public const int PERIOD_OF_TIME_MIN_VALUE = 0;
		public const int PERIOD_OF_TIME_MAX_VALUE = 2;

		public enum PERIOD_OF_TIME
		{
			NONE = 0,
			DAY = 1,
			NIGHT = 2,
		}

		public const int GOALDEMO_CONDITION_COUNT = 2;
		public const int GOALDEMO_CONDITION_MIN_VALUE = 0;
		public const int GOALDEMO_CONDITION_MAX_VALUE = 1;

		public enum GOALDEMO_CONDITION
		{
			NONE = 0,
			SENSED_SKILL_A_INVOKED = 1,
		}
	}

	public static class MIGRATION
	{
		public const int MIGRATION_RESULT_CAT_COUNT = 5;
		public const int MIGRATION_RESULT_CAT_MIN_VALUE = 0;
		public const int MIGRATION_RESULT_CAT_MAX_VALUE = 4;

		public enum MIGRATION_RESULT_CAT
		{
			SUCCESS = 0,
			INVALID_ACCOUNT = 1,
			GARVETRA_ID_MAINTENANCE = 2,
			NUM_OVER = 3,
			IS_BAN = 4,
		}

		public const int MIGRATION_SETTING_RESULT_CAT_COUNT = 6;
		public const int MIGRATION_SETTING_RESULT_CAT_MIN_VALUE = 0;
		public const int MIGRATION_SETTING_RESULT_CAT_MAX_VALUE = 5;

		/// <summary>
		/// This enum shares names with MIGRATION_RESULT_CAT but inserts CONFIRM_OVERWRITE (1) and
		/// ERROR (2). As a result, GARVETRA_ID_MAINTENANCE is 2 there but 3 here, and NUM_OVER and
		/// IS_BAN are also shifted by one, so converting between the two must go by name. SUCCEEDED
		/// aliases SUCCESS.
		/// </summary>
		public enum MIGRATION_SETTING_RESULT_CAT
		{
			SUCCESS = 0,
			CONFIRM_OVERWRITE = 1,
			ERROR = 2,
			GARVETRA_ID_MAINTENANCE = 3,
			NUM_OVER = 4,
			IS_BAN = 5,
			SUCCEEDED = SUCCESS,
		}

		public const int GARVETRA_ID_STATE_COUNT = 3;
		public const int GARVETRA_ID_STATE_MIN_VALUE = 0;
		public const int GARVETRA_ID_STATE_MAX_VALUE = 2;

		public enum GARVETRA_ID_STATE
		{
			NOT_AUTHED = 0,
			AUTHED = 1,
			MAINTENANCE = 2,
		}
	}

	public static class MISSION
	{
		public const int CAT_COUNT = 6;
		public const int CAT_MIN_VALUE = 0;
		public const int CAT_MAX_VALUE = 5;

		public enum CAT
		{
			NONE = 0,
			BEGINNER = 1,
			NORMAL = 2,
			DAILY = 3,
			WEEKLY = 4,
			EVENT = 5,
		}
	}

	public static class MODE_FM
	{
		public const int CONSUME_BP = 1;

		public const int MATCH_STATE_COUNT = 7;
		public const int MATCH_STATE_MIN_VALUE = 0;
		public const int MATCH_STATE_MAX_VALUE = 6;

		public enum MATCH_STATE
		{
			NONE = 0,
			WAITING_FOR_GUEST_ENTRY = 1,
			WAITING_FOR_GUEST_READY_TO_MATCH = 2,
			WAITING_FOR_HOST_START_MATCH = 3,
			READY_TO_MATCH = 4,
			FINISHED = 5,
			HOST_LEAVED = 6,
		}
	}

	public static class OPTION
	{
		public const int LANGUAGE_COUNT = 6;
		public const int LANGUAGE_MIN_VALUE = 0;
		public const int LANGUAGE_MAX_VALUE = 5;

		/// <summary>
		/// NO_USE aliases NONE at 0, and COUNT 6 counts that value once.
		/// </summary>
		public enum LANGUAGE
		{
			NONE = 0,
			JPN = 1,
			ENG = 2,
			KOR = 3,
			CHS = 4,
			CHT = 5,
			NO_USE = NONE,
		}

		public const int LANGUAGE_VOICE_COUNT = 8;
		public const int LANGUAGE_VOICE_MIN_VALUE = 0;
		public const int LANGUAGE_VOICE_MAX_VALUE = 7;

		public enum LANGUAGE_VOICE
		{
			NONE = 0,
			JONKABIRA_JPN = 1,
			HARRY_ENG = 2,
			KEYMAN_CHT = 3,
			SAI_CHS = 4,
			LEE_KOR = 5,
			TONY_JPN = 6,
			TONY_ENG = 7,
		}

		public const int GRAPHIC_COUNT = 2;
		public const int GRAPHIC_MIN_VALUE = 0;
		public const int GRAPHIC_MAX_VALUE = 1;

		public enum GRAPHIC
		{
			NORMAL = 0,
			LOW = 1,
		}

		public const int FLAGTYPE_COUNT = 2;
		public const int FLAGTYPE_MIN_VALUE = 0;
		public const int FLAGTYPE_MAX_VALUE = 1;

		public enum FLAGTYPE
		{
			SQUARE = 0,
			HEX = 1,
		}
	}

	public static class PLAYER
	{
		public const int HP_COUNT = 3;
		public const int HP_MIN_VALUE = 0;
		public const int HP_MAX_VALUE = 100;

		/// <summary>
		/// HP names three fixed points: MIN 0, MAX 100 and RECOVERY_HALFTIME 25, which is a quarter
		/// of MAX. HP_COUNT 3 counts only these members, even though the MIN..MAX span 0..100
		/// contains 101 integers.
		/// </summary>
		public enum HP
		{
			MIN = 0,
			MAX = 100,
			RECOVERY_HALFTIME = 25,
		}

		public const int INJURY_COUNT = 3;
		public const int INJURY_MIN_VALUE = 0;
		public const int INJURY_MAX_VALUE = 2;

		public enum INJURY
		{
			NONE = 0,
			LIGHT = 1,
			HEAVY = 2,
		}

		public const int WARNING_COUNT = 4;
		public const int WARNING_MIN_VALUE = 0;
		public const int WARNING_MAX_VALUE = 3;

		public enum WARNING
		{
			NONE = 0,
			YELLOW = 1,
			YELLOW2 = 2,
			RED = 3,
		}

		public const int RANK_COUNT = 5;
		public const int RANK_MIN_VALUE = 0;
		public const int RANK_MAX_VALUE = 4;

		/// <summary>
		/// RANK has no NONE member, so an unset RANK reads as WORST (0).
		/// </summary>
		public enum RANK
		{
			WORST = 0,
			BAD = 1,
			NORMAL = 2,
			GOOD = 3,
			BEST = 4,
		}
	}

	public static class REWARD
	{
		public const int CATE_COUNT = 17;
		public const int CATE_MIN_VALUE = 0;
		public const int CATE_MAX_VALUE = 16;

		public enum CATE
		{
			NONE = 0,
			EB = 1,
			MONEY = 2,
			CARD = 3,
			ITEM = 4,
			UNIFORM = 5,
			EMBLEM = 6,
			CARD_LOTTERY = 7,
			STAMP = 8,
			GACHA_TICKET = 9,
			STORE_COIN = 10,
			FORMATION = 11,
			RG = 12,
			VS = 13,
			RARE_PT = 14,
			SCRATCH_CARD = 15,
			REWARD_ID = 16,
		}

		public const int BOX_COUNT = 5;
		public const int BOX_MIN_VALUE = 0;
		public const int BOX_MAX_VALUE = 4;

		public enum BOX
		{
			NONE = 0,
			COPPER = 1,
			SILVER = 2,
			GOLD = 3,
			RAINBOW = 4,
		}
	}

	public static class RESULT_LOADER
	{
		public enum REWARDPOPUPID
		{
			NONE = 0,
			VSMODE_RESULTAPWIN = 1,
		}
	}

	public static class SOUND_VOICE
	{
		public const int GROUP_CAT_1_COUNT = 3;
		public const int GROUP_CAT_1_MIN_VALUE = 0;
		public const int GROUP_CAT_1_MAX_VALUE = 2;

		public enum GROUP_CAT_1
		{
			NONE = 0,
			MATCH = 1,
			MENU = 2,
		}
	}

	public static class SPSKILL
	{
		public const int LV_COUNT = 4;
		public const int LV_MIN_VALUE = 0;
		public const int LV_MAX_VALUE = 3;

		/// <summary>
		/// LV0 aliases LOCKED at 0, and the levels rise in order up to UNLOCKED_SUPER_ENHANCED (3).
		/// </summary>
		public enum LV
		{
			LOCKED = 0,
			UNLOCKED = 1,
			UNLOCKED_ENHANCED = 2,
			UNLOCKED_SUPER_ENHANCED = 3,
			LV0 = LOCKED,
		}

		public const int RANK_COUNT = 5;
		public const int RANK_MIN_VALUE = 0;
		public const int RANK_MAX_VALUE = 4;

		/// <summary>
		/// SPSKILL.RANK has the same names and values as TEAMSKILL.RANK, but the two are distinct
		/// types and need a cast between them.
		/// </summary>
		public enum RANK
		{
			NONE = 0,
			D = 1,
			C = 2,
			B = 3,
			A = 4,
		}

		public const int CATEGORY_COUNT = 31;
		public const int CATEGORY_MIN_VALUE = 0;
		public const int CATEGORY_MAX_VALUE = 30;

		public enum CATEGORY
		{
			NONE = 0,
			SHOOT_MIDDLE = 1,
			SHOOT_POWER = 2,
			SHOOT_POWER2 = 3,
			SHOOT_TECHNIQUE = 4,
			SHOOT_TRICK = 5,
			SHOOT_STRIKER = 6,
			SHOOT_VOLLEY = 7,
			SHOOT_HEAD = 8,
			PASS_THROUGH = 9,
			PASS_FLY_THROUGH = 10,
			PASS_FEED = 11,
			PASS_FEED_THROUGH = 12,
			PASS_CROSS = 13,
			PASS_ASSIST = 14,
			DRIBBLE_TEC = 15,
			DRIBBLE_SPD = 16,
			DRIBBLE_TECSPD = 17,
			OFFENCE_DECOY_RUN = 18,
			DEFENSE_CHASE = 19,
			DEFENSE_TACKLE = 20,
			DEFENSE_AIRPLAY = 21,
			DEFENSE_DELAY = 22,
			DEFENSE_PASSCUT = 23,
			DEFENSE_SHOOTBLOCK = 24,
			SAVE_SHOOT = 25,
			SAVE_1VS1 = 26,
			SAVE_TOBIDASHI = 27,
			PK_MEISTER_TEC = 28,
			PK_MEISTER_POW = 29,
			PK_SAVER = 30,
		}

		public const int GROUP_COUNT = 8;
		public const int GROUP_MIN_VALUE = 0;
		public const int GROUP_MAX_VALUE = 7;

		public enum GROUP
		{
			NONE = 0,
			SHOOT = 1,
			PASS = 2,
			DRIBBLE = 3,
			OFFENCE = 4,
			DEFENSE = 5,
			GK = 6,
			PK = 7,
		}
	}

	public static class SP_LEAGUE
	{
		public const int MATCH_SETTING_ID = 11;
		public const int DIV_COUNT = 7;
		public const int DIV_MIN_VALUE = 0;
		public const int DIV_MAX_VALUE = 15;

		/// <summary>
		/// SP_LEAGUE.DIV uses 10..15, while LEAGUE.DIV uses 10..18. BEGGINER and LEAGUE.DIV.TRIAL
		/// share the value 10, and AMATEUR and DIV8 share 11, so a bare int does not say which enum
		/// it belongs to.
		/// </summary>
		public enum DIV
		{
			NONE = 0,
			BEGGINER = 10,
			AMATEUR = 11,
			PROFESSIONAL = 12,
			TOPPRO = 13,
			STAR = 14,
			GALAXY = 15,
		}

		public const int STATE_COUNT = 8;
		public const int STATE_MIN_VALUE = 0;
		public const int STATE_MAX_VALUE = 7;

		public enum STATE
		{
			NONE = 0,
			BEFORE_LEAGUE = 1,
			READY = 2,
			IN_PLAY = 3,
			COLLECT = 4,
			LAST_SEC_FINISHED = 5,
			LAST_COLLECT = 6,
			FINISHED = 7,
		}

		public const int DECK_COND_COUNT = 4;
		public const int DECK_COND_MIN_VALUE = 0;
		public const int DECK_COND_MAX_VALUE = 3;

		public enum DECK_COND
		{
			NONE = 0,
			CARD_FILTER_GROUP = 1,
			KINDS_OF_CONTRY = 2,
			KINDS_OF_LEAGUE = 3,
		}

		public const int COMPARISON_OP_COUNT = 3;
		public const int COMPARISON_OP_MIN_VALUE = 0;
		public const int COMPARISON_OP_MAX_VALUE = 2;

		/// <summary>
		/// EQUAL is 0, so an unset COMPARISON_OP reads as EQUAL.
		/// </summary>
		public enum COMPARISON_OP
		{
			EQUAL = 0,
			EQUAL_OR_MORE = 1,
			EQUAL_OR_LESS = 2,
		}
	}

	public static class SP_MATCH
	{
		public const int CAT_COUNT = 4;
		public const int CAT_MIN_VALUE = 0;
		public const int CAT_MAX_VALUE = 3;

		public enum CAT
		{
			NONE = 0,
			GUERRILLA = 1,
			SKILL = 2,
			PRESENT = 3,
		}
	}

	public static class STADIUM
	{
		public const int PITCH_COUNT = 14;
		public const int PITCH_MIN_VALUE = 243;
		public const int PITCH_MAX_VALUE = 10526;

		/// <summary>
		/// PITCH is a set of named sizes rather than choices, so each member is cast to int before
		/// use. Every _HALF value is half of its pair: 10526 / 2 = 5263, 6810 / 2 = 3405, 4026 / 2
		/// = 2013, 1838 / 2 = 919 and 734 / 2 = 367. No member is 0, so default(PITCH) names
		/// nothing.
		/// </summary>
		public enum PITCH
		{
			LENGTH = 10526,
			LENGTH_HALF = 5263,
			WIDTH = 6810,
			WIDTH_HALF = 3405,
			CENTER_CIRCLE = 913,
			PENALTYAREA_LENGTH = 1651,
			PENALTYAREA_WIDTH = 4026,
			PENALTYAREA_WIDTH_HALF = 2013,
			GOALAREA_LENGTH = 544,
			GOALAREA_WIDTH = 1838,
			GOALAREA_WIDTH_HALF = 919,
			GOAL_WIDTH = 734,
			GOAL_WIDTH_HALF = 367,
			GOAL_HEIGHT = 243,
		}
	}

	public static class STORE
	{
		public const int BP_RECOVERY_CONSUME_PB = 1;
		public const int GP_RECOVERY_CONSUME_PB = 5;
		public const int CARD_BOX_EXT_CONSUME_PB = 5;
		public const int CARD_BOX_EXT_CARD_NUM = 5;

		public const int RECOVERY_RESULT_COUNT = 3;
		public const int RECOVERY_RESULT_MIN_VALUE = 0;
		public const int RECOVERY_RESULT_MAX_VALUE = 2;

		public enum RECOVERY_RESULT
		{
			SUCCESS = 0,
			UNUSED = 1,
			EXCESS = 2,
		}
	}

	public static class SUSPEND
	{
		public const int CAT_COUNT = 5;
		public const int CAT_MIN_VALUE = 0;
		public const int CAT_MAX_VALUE = 4;

		public enum CAT
		{
			NONE = 0,
			MATCH = 1,
			GACHA = 2,
			SELECT_KNACK = 3,
			RTG_GACHA = 4,
		}
	}

	public static class TEAM
	{
		public const int CHANGE_PLAN_INITIAL_DATA = 5;
		public const int ACTION_PLAN_INITIAL_DATA = 5;
		public const int SIDE_COUNT = 2;
		public const int SIDE_MIN_VALUE = 0;
		public const int SIDE_MAX_VALUE = 1;

		public enum SIDE
		{
			HOME = 0,
			AWAY = 1,
		}

		public const int MEMBER_COUNT = 3;
		public const int MEMBER_MIN_VALUE = 3;
		public const int MEMBER_MAX_VALUE = 18;

		/// <summary>
		/// MEMBER holds three separate counts. MEMBER_MIN_VALUE is 3 because the smallest of them
		/// is MEMBERCHANGE_MAX, not because values start at 3.
		/// </summary>
		public enum MEMBER
		{
			START_MAX = 11,
			MAX = 18,
			MEMBERCHANGE_MAX = 3,
		}

		public const int MEMBERCHANGEPLAN_COUNT = 2;
		public const int MEMBERCHANGEPLAN_MIN_VALUE = 0;
		public const int MEMBERCHANGEPLAN_MAX_VALUE = 1;

		public enum MEMBERCHANGEPLAN
		{
			OFFENSIVE = 0,
			AGGRESSIVE = 1,
		}

		public const int TACTICS_COUNT = 7;
		public const int TACTICS_MIN_VALUE = 0;
		public const int TACTICS_MAX_VALUE = 6;

		/// <summary>
		/// TACTICS starts at RANDOM = 0, so an unset TACTICS reads as RANDOM.
		/// </summary>
		public enum TACTICS
		{
			RANDOM = 0,
			POSSESSION = 1,
			LEFT_SIDE_ATTACK = 2,
			RIGHT_SIDE_ATTACK = 3,
			CENTER_ATTACK = 4,
			SHORT_COUNTER = 5,
			LONG_COUNTER = 6,
		}
	}

	public static class TEAMSKILL
	{
		public const int RANK_COUNT = 5;
		public const int RANK_MIN_VALUE = 0;
		public const int RANK_MAX_VALUE = 4;

		public enum RANK
		{
			NONE = 0,
			D = 1,
			C = 2,
			B = 3,
			A = 4,
		}
	}

	public static class TM
	{
		public const int PERIOD_MINUTES = 60;
		public const int FINALS_DAY = 7;
		public const int ENTRY_CONDITION_USER_LV = 5;

		public const int TM_STATE_COUNT = 8;
		public const int TM_STATE_MIN_VALUE = 0;
		public const int TM_STATE_MAX_VALUE = 7;

		public enum TM_STATE
		{
			NONE = 0,
			BEFORE_QUALIFIERS = 1,
			QUALIFIERS = 2,
			QUALIFIERS_COLLECTING = 3,
			BEFORE_FINALS = 4,
			FINALS = 5,
			FINALS_COLLECTING = 6,
			FINALS_RESULT_CONFIRMATION = 7,
			UNKNOWN = NONE,
		}

		public const int MATCH_POWER_GAP_COUNT = 6;
		public const int MATCH_POWER_GAP_MIN_VALUE = 0;
		public const int MATCH_POWER_GAP_MAX_VALUE = 5;

		public enum MATCH_POWER_GAP
		{
			NONE = 0,
			VERY_EASY = 1,
			EASY = 2,
			NORMAL = 3,
			HARD = 4,
			VERY_HARD = 5,
			SAME = NORMAL,
		}

		public const int MATCH_POWER_GAP_THRESHOLD_COUNT = 5;
		public const int MATCH_POWER_GAP_THRESHOLD_MIN_VALUE = 0;
		public const int MATCH_POWER_GAP_THRESHOLD_MAX_VALUE = 520;

		/// <summary>
		/// These thresholds share their names with MATCH_POWER_GAP but not its values. For example,
		/// NORMAL is 260 here and 3 there, so converting between them must go by name and not by
		/// cast. The thresholds rise 0, 140, 260, 340, 520.
		/// </summary>
		public enum MATCH_POWER_GAP_THRESHOLD
		{
			VERY_EASY = 0,
			EASY = 140,
			NORMAL = 260,
			HARD = 340,
			VERY_HARD = 520,
		}

		public const int GACHA_LEVEL_COUNT = 6;
		public const int GACHA_LEVEL_MIN_VALUE = 0;
		public const int GACHA_LEVEL_MAX_VALUE = 5;

		/// <summary>
		/// RESET aliases NONE at 0, and the five named levels take 1..5.
		/// </summary>
		public enum GACHA_LEVEL
		{
			NONE = 0,
			HERCULES = 1,
			POSEIDON = 2,
			ARES = 3,
			ATHENA = 4,
			ZEUS = 5,
			RESET = NONE,
		}
	}

	public static class TUTORIAL
	{
		public const int MATCH_SETTING_ID = 7;
		public const int PROGRESS_COUNT = 7;
		public const int PROGRESS_MIN_VALUE = 0;
		public const int PROGRESS_MAX_VALUE = 9;

		/// <summary>
		/// PROGRESS skips 6..8, so END (9) is greater than every other step. COUNT 7 is less than
		/// the span 0..9.
		/// </summary>
		public enum PROGRESS
		{
			NONE = 0,
			MATCH = 1,
			TEAM_NAME = 2,
			UNIFORM = 3,
			EMBLEM = 4,
			CONFIRM = 5,
			END = 9,
		}
	}

	public static class UNIFORM
	{
		public const int SIDE_COUNT = 3;
		public const int SIDE_MIN_VALUE = 0;
		public const int SIDE_MAX_VALUE = 2;

		public enum SIDE
		{
			NONE = 0,
			HOME = 1,
			AWAY = 2,
		}
	}

	public static class USER
	{
		public const int PB_PURCHASE_MAX = 9999;
		public const int PB_MAX = 99999;
		/// <summary>
		/// The largest caps, 99999999, fit in an int, whose maximum is 2147483647. Adding two
		/// amounts that are each at or below such a cap gives at most 199999998, which still fits
		/// without overflow.
		/// </summary>
		public const int MONEY_MAX = 99999999;
		public const int RARE_PT_MAX = 99999999;
		public const int STORE_COIN_MAX = 99999999;
		public const int USE_ITEM_MAX = 99999;
		public const int ENHANCE_ITEM_MAX = 99999;
		public const int OTHER_ITEM_MAX = 99999;
		public const int SCARF_MAX = 99;
		public const int G_MEDAL_MAX = 999;
		public const int CARD_BOX_MAX = 300;
		public const int BP_MAX = 5;
		public const int BP_RECOVERY_INTERVAL = 30;
		public const int GP_RECOVERY_INTERVAL = 5;

		public const int SUPPORTER_STATE_COUNT = 4;
		public const int SUPPORTER_STATE_MIN_VALUE = 0;
		public const int SUPPORTER_STATE_MAX_VALUE = 3;

		/// <summary>
		/// BOTH equals SUPPORT | SUPPORTER, since 1 | 2 = 3, so a test such as (state &amp;
		/// SUPPORTER) != 0 is true for both SUPPORTER and BOTH.
		/// </summary>
		public enum SUPPORTER_STATE
		{
			NONE = 0,
			SUPPORT = 1,
			SUPPORTER = 2,
			BOTH = 3,
		}
	}

	public static class USER_STATS
	{
		public const int CAT_COUNT = 18;
		public const int CAT_MIN_VALUE = 0;
		public const int CAT_MAX_VALUE = 17;

		/// <summary>
		/// USER_STATS.CAT is gap-free from 0 to 17, and COUNT 18 equals MAX − MIN + 1.
		/// </summary>
		public enum CAT
		{
			NONE = 0,
			TOTAL_LOGIN = 1,
			TOTAL_MONEY_GET = 2,
			TOTAL_MATCH_PLAY = 3,
			TOTAL_MATCH_SCORE = 4,
			BEST_MATCH_SCORE = 5,
			BEST_EP = 6,
			TOTAL_RTG_VICTORY = 7,
			TOTAL_ELEVEN_MATCH_PLAY = 8,
			TOTAL_TAIKAI_FINALIST = 9,
			BEST_TAIKAI_FINAL_RANK = 10,
			TOTAL_LIMIT_BREAK = 11,
			TOTAL_KNACK_GET = 12,
			TOTAL_EPP_LV_5 = 13,
			CARD_BOOK_CNT = 14,
			TOTAL_TAIKAI_ENTRY = 15,
			TOTAL_VSMODE_PLAY = 16,
			TOTAL_KNACK_GET_NUM = 17,
		}
	}

	public static class VS
	{
		public const int CHALLENGE_CAT_COUNT = 12;
		public const int CHALLENGE_CAT_MIN_VALUE = 0;
		public const int CHALLENGE_CAT_MAX_VALUE = 11;

		/// <summary>
		/// CHALLENGE_CAT has no NONE member and starts at LEAD_SCORE = 0, so an unset value reads
		/// as LEAD_SCORE.
		/// </summary>
		public enum CHALLENGE_CAT
		{
			LEAD_SCORE = 0,
			GOAL_DIFF_WIN = 1,
			HAT_TRICK = 2,
			SCORED_MFDFGK = 3,
			YELLOW_CARD_NUM = 4,
			NO_LOST_POINT = 5,
			LOST_POINT_NUM = 6,
			EP_RATE_ON_FINISHED = 7,
			SHOOT_COUNT = 8,
			GOALED_ON_OUTSIDE_PA = 9,
			SP_SKILL_COUNT = 10,
			SCORED_COUNT = 11,
		}
	}
}
