/*
 * Holds shared definitions for the match-selection menu. It has text IDs whose values equal their
 * names, bundle paths, asset names, text colors and a static display-type value that starts as
 * NONE. It also has small data classes for campaigns, special matches and special-match schedules,
 * plus several state enums. Only CampaignInfo's first constructor and SPInfo.IsOpen do real work,
 * reading master data, a text lookup and a period check; the rest are plain fields and enums.
 */
using static CSDEF;
using UnityEngine;
using Ws;
using System;
using UnityEngine.UI;

/// <summary>
/// マッチ選択メニュー情報
/// </summary>
public class MTDataManager {
	/* テキスト定数 */
	public const string TXT_MT__00001 = "TXT_MT__00001";
	public const string TXT_MT__00002 = "TXT_MT__00002";
	public const string TXT_MT__00003 = "TXT_MT__00003";
	public const string TXT_MT__00004 = "TXT_MT__00004";
	public const string TXT_MT__00005 = "TXT_MT__00005";
	public const string TXT_MT__00006 = "TXT_MT__00006";
	public const string TXT_MT__00007 = "TXT_MT__00007";
	public const string TXT_MT__00008 = "TXT_MT__00008";
	public const string TXT_MT__00009 = "TXT_MT__00009";
	public const string TXT_MT__00010 = "TXT_MT__00010";
	public const string TXT_MT__00011 = "TXT_MT__00011";
	public const string TXT_MT__00012 = "TXT_MT__00012";
	public const string TXT_MT__00013 = "TXT_MT__00013";
	public const string TXT_MT__00014 = "TXT_MT__00014";
	public const string TXT_MT__00015 = "TXT_MT__00015";
	public const string TXT_MT__00016 = "TXT_MT__00016";
	public const string TXT_MT__00017 = "TXT_MT__00017";
	public const string TXT_MT__00018 = "TXT_MT__00018";
	public const string TXT_MT__00019 = "TXT_MT__00019";
	public const string TXT_MT__00020 = "TXT_MT__00020";
	public const string TXT_MT__00021 = "TXT_MT__00021";
	public const string TXT_MT__00022 = "TXT_MT__00022";
	public const string TXT_MT__00023 = "TXT_MT__00023";
	public const string TXT_MT__00024 = "TXT_MT__00024";
	public const string TXT_MT__00025 = "TXT_MT__00025";
	public const string TXT_MT__00026 = "TXT_MT__00026";
	public const string TXT_MT__00027 = "TXT_MT__00027";
	public const string TXT_MT__00028 = "TXT_MT__00028";
	public const string TXT_MT__00029 = "TXT_MT__00029";
	public const string TXT_MT__00030 = "TXT_MT__00030";
	public const string TXT_MT__00031 = "TXT_MT__00031";
	public const string TXT_MT__00032 = "TXT_MT__00032";
	public const string TXT_MT__00033 = "TXT_MT__00033";
	public const string TXT_MT__00034 = "TXT_MT__00034";
	public const string TXT_MT__00035 = "TXT_MT__00035";
	public const string TXT_MT__00036 = "TXT_MT__00036";
	public const string TXT_MT__00037 = "TXT_MT__00037";
	public const string TXT_MT__00038 = "TXT_MT__00038";
	public const string TXT_MT__00039 = "TXT_MT__00039";
	public const string TXT_MT__00040 = "TXT_MT__00040";
	public const string TXT_MT__00041 = "TXT_MT__00041";
	public const string TXT_MT__00042 = "TXT_MT__00042";
	public const string TXT_MT__00043 = "TXT_MT__00043";
	public const string TXT_MT__00044 = "TXT_MT__00044";
	public const string TXT_MT__00045 = "TXT_MT__00045";
	public const string TXT_MT__00046 = "TXT_MT__00046";
	public const string TXT_MT__00047 = "TXT_MT__00047";
	public const string TXT_MT__00048 = "TXT_MT__00048";
	public const string TXT_MT__00049 = "TXT_MT__00049";

	// 表示タイプの現在値
	public static TYPE_DISP typeDisp = TYPE_DISP.NONE;

	/// <summary>
	/// Base bundle path; MTButtonAgent loads its button textures from this bundle.
	/// </summary>
	public static readonly string BUNDLE_PATH_MT_BASE = @"ws/menu/match/mt/menu_match_mt";
	public static readonly string BUNDLE_PATH_MT_SUB = @"ws/menu/match/mt/menu_match_mt_sub";

	/* アセット名定数 背景アセット */
	public static readonly string ASSET_MT_BACKGROUND = "Match_bg_SMZ_0001_mt_etc";

	/* アセット名定数 マッチ種別アセット */
	public static readonly string ASSET_MT_CR_SMALL_REGULAR = "Match_img_SMZ_0002_rtg_small";
	public static readonly string ASSET_MT_CR_SMALL_EVENT = "Match_img_SMZ_0003_rtgevent_small";
	public static readonly string ASSET_MT_CR_MIDDLE_REGULAR = "Match_img_SMZ_0004_rtg_middle";
	public static readonly string ASSET_MT_EM_MIDDLE = "Match_img_SMZ_0005_em_middle";
	public static readonly string ASSET_MT_SP_ALL_LARGE = "Match_img_SMZ_0006_sp_large";
	public static readonly string ASSET_MT_FM_LARGE = "Match_img_SMZ_0007_friend_large";
	public static readonly string ASSET_MT_TM_LARGE = "Match_img_SMZ_0011_tournament_large";
    /// <summary>
    /// Holds the same image name as ASSET_MT_FM_LARGE, so both constants name one asset.
    /// </summary>
    public static readonly string ASSET_MT_RM_LARGE = "Match_img_SMZ_0007_friend_large";
    public static readonly string ASSET_MT_SP_SKILL_LARGE = "Match_img_SMZ_0008_skill_large";
	public static readonly string ASSET_MT_SP_GUERRILLA_LARGE = "Match_img_SMZ_0009_training_large";
	public static readonly string ASSET_MT_SP_PRESENT_LARGE = "Match_img_SMZ_0010_present_large";

	/* アセット名定数 ホームプレハブ */
	public static readonly string ASSET_MT_HOME = "MTHomeBaseObj";

	/* アセット名定数 ボタン */
	public static readonly string ASSET_MT_BUTTON_BLUE = "obj_pnl_TAB_0001";
	/// <summary>
	/// Same asset name as ASSET_MT_BUTTON_BLUE; only the gold button names a different asset.
	/// </summary>
	public static readonly string ASSET_MT_BUTTON_SILVER = "obj_pnl_TAB_0001";
	public static readonly string ASSET_MT_BUTTON_GOLD = "Match_pnl_SMZ_0005";

	/* テキストのカラー */
	public static readonly Color TEXT_COLOR_BUTTON_BLUE = new Color(1f, 1f, 1f, 1f);
	public static readonly Color TEXT_COLOR_BUTTON_SILVER = new Color(1f, 1f, 1f, 1f);
	public static readonly Color TEXT_COLOR_BUTTON_GOLD = new Color(1f, 1f, 1f, 1f);

	// 表示タイプ
	public enum TYPE_DISP {
		NONE,		// 未設定
		GENERAL,	// 一般
		SPECIAL,	// スペシャル
		All,
	}

	/// <summary>
	/// Display data for one campaign entry; text fields start as empty strings and the sprite stays
	/// null until SetIcon is called.
	/// </summary>
	public class CampaignInfo {
		public uint id = 0;
		public System.DateTime? timeStart = null;
		public System.DateTime? timeEnd = null;
		public Sprite sprite = null;
		public string text1 = string.Empty;
		public string text2 = string.Empty;
		public string text3 = string.Empty;

		public CampaignInfo(uint campaignId, System.DateTime? timeStart = null, System.DateTime? timeEnd = null) {
			this.id = campaignId;
			// The campaign name is read straight from MasterData.Campaign with the given id, with
			// no check here that the id is present.
			text1 = MasterData.Campaign[campaignId].CampaignName;
			// text2 comes from text ID TXT_MT__00010 through TextInfo.Replace.str; text3 keeps its
			// empty default in this constructor.
			TextInfo.Replace textInfoR = new TextInfo.Replace(){id = TXT_MT__00010};
			text2 = textInfoR.str;
			this.timeStart = timeStart;
			this.timeEnd = timeEnd;
		}

		// ExtraMatchCategory0002のことです
		public CampaignInfo(string text1, string text2 = null, string text3 = null, System.DateTime? timeStart = null, System.DateTime? timeEnd = null) {
			// The parameters default to null, so an omitted text2 or text3 becomes null rather
			// than keeping the empty-string field default.
			this.text1 = text1;
			this.text2 = text2;
			this.text3 = text3;
			this.timeStart = timeStart;
			this.timeEnd = timeEnd;
		}
		public void SetIcon(Sprite icon) {
			sprite = icon;
		}
	}

	/// <summary>
	/// One special match with its id, opening period and icon; the constructor takes non-nullable
	/// dates, so both dates are always filled at construction.
	/// </summary>
	public class SPInfo {
		public uint Id;
		public System.DateTime? DateStart = null;
		public System.DateTime? DateEnd = null;
		public Sprite Sprite = null;

		public SPInfo(uint matchId, System.DateTime dateStart, System.DateTime dateEnd) {
			this.Id = matchId;
			this.DateStart = dateStart;
			this.DateEnd = dateEnd;
		}

		public bool IsOpen() {
			// The nullable dates are cast back to DateTime; a null date throws
			// InvalidOperationException, which can only happen if a date is set to null after
			// construction.
			return WSCCommon.IsWithinPeriod( (System.DateTime)DateStart, (System.DateTime)DateEnd);
		}

		public void SetIcon(Sprite icon) {
			Sprite = icon;
		}
	}

	// スペシャルマッチ予約データ
	public class SPSchedule {
		/// <summary>
		/// A new schedule has id 0, isEnable false and both dates at DateTime.MinValue, since the
		/// empty constructor leaves every field at its initializer.
		/// </summary>
		public uint spMatchId = 0;
		public bool isEnable = false;
		public DateTime startDt = new DateTime();
		public DateTime endDt = new DateTime();

		public SPSchedule() {

		}
	}

	// トーナメントモード状態
	public enum MODE_TM {
		OPEN,
		CLOSE,
		COMMING_SOON,
	}

	// スペシャル - プレゼントマッチ状態
	public enum MODE_SP_PRESENT {
		NONE,
		ENABLE,
		DISABLE,
	}

	// 表示オブジェクトタイプ
	public enum TYPE_OBJECT {
		/// <summary>
		/// NONE is 0, so it is the value of any TYPE_OBJECT field that has not been set.
		/// </summary>
		NONE,
		TYPE_1,	// キャンペーン
		TYPE_2,	// スペシャル
		TYPE_3,	// 公式
		TYPE_4,	// 定期開催
		TYPE_5, // あてまDC.おまけ復活
		TYPE_6, // 上のTYPE5けど、固定値URLから持ってくる
		TYPE_7, // 昔のゲリラマッチお知らせ
		TYPE_8,
	}
}
