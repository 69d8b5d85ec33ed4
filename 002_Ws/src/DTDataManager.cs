/*
 * Holds the constants shared by the card directory screens: the MODE tab values, asset bundle
 * paths and asset names, text resource keys, and the serializable sort and filter record.
 * DTTopBaseObj loads and saves that record through LocalSaveData every time it reads or writes its
 * sort, order or filter properties, so the record is the persisted state of the list settings.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using static Constants.Card;
using Ws;
using Ws.Net.User;

/// <summary>
/// Holds only constants and a nested type, and no shown code creates an instance of it.
/// </summary>
public class DTDataManager
{
	// 各画面からリロードを行えるように定数化しています

	public enum MODE
	{
		/// <summary>
		/// NONE is the state before any tab has been chosen, and DTTopBaseObj skips caching and
		/// mode switching for it.
		/// </summary>
		NONE = 0,
		/// <summary>
		/// EJECT and POSSESS start at 1 so that (int)mode - 1 indexes the per-tab arrays: EJECT
		/// maps to slot 0 and POSSESS to slot 1.
		/// </summary>
		EJECT = 1,
		POSSESS = 2,
	};

	/// <summary>
	/// This is the size of the per-tab cache array. It must equal the count of non-NONE MODE
	/// values, because Cache and ChangeMode index with (int)mode - 1, and _modeButtons is indexed
	/// the same way.
	/// </summary>
	public const int ModeMax = 2;

	/// <summary>
	/// Bundle paths and asset names are used exactly as written, so they must match the bundle
	/// contents character for character.
	/// </summary>
	public static readonly string BUNDLE_PATH_DT_BASE = "ws/menu/directory/menu_directory";
	public static readonly string BUNDLE_PATH_DT_SUB = "ws/menu/directory/menu_directory_sub";
	public static readonly string BUNDLE_PATH_FM_BASE = "ws/menu/match/formation/formation_main";

	public static readonly string ASSET_DT_TOP = "DTTopBaseObj";
	public static readonly string ASSET_DT_DIALOG_DETAIL = "DTDialogDetailObj";
	public static readonly string ASSET_DT_DIALOG_SEARCH = "DTDialogSearchObj";
	public static readonly string ASSET_FM_RADAR_CHART = "FormationRadarChartBaseObj";

	/// <summary>
	/// These are keys into TextResources. DTTopBaseObj pairs several of the TXT_DT keys with
	/// GameObject fields of the same name to fill those labels.
	/// </summary>
	public const string TXT_SYS__OK = "TXT_SYS__OK";
	public const string TXT_SYS__CANCEL = "TXT_SYS__CANCEL";
	public const string TXT_SYS__CLOSE = "TXT_SYS__CLOSE";
	public const string TXT_CARD_TYPE__TECHNIQUE = "TXT_CARD_TYPE__TECHNIQUE";
	public const string TXT_CARD_TYPE__POWER = "TXT_CARD_TYPE__POWER";
	public const string TXT_CARD_TYPE__SPEED = "TXT_CARD_TYPE__SPEED";
	public const string TXT_CARD_TYPE__STAMINA = "TXT_CARD_TYPE__STAMINA";
	public const string TXT_CARD_TYPE__BALANCE = "TXT_CARD_TYPE__BALANCE";
	public const string TXT_DT__00001 = "TXT_DT__00001";
	public const string TXT_DT__00002 = "TXT_DT__00002";
	public const string TXT_DT__00003 = "TXT_DT__00003";
	public const string TXT_DT__00004 = "TXT_DT__00004";
	public const string TXT_DT__00005 = "TXT_DT__00005";
	public const string TXT_DT__00006 = "TXT_DT__00006";
	public const string TXT_DT__00007 = "TXT_DT__00007";
	public const string TXT_DT__00008 = "TXT_DT__00008";
	public const string TXT_DT__00009 = "TXT_DT__00009";
	public const string TXT_DT__00010 = "TXT_DT__00010";
	public const string TXT_DT__00011 = "TXT_DT__00011";
	public const string TXT_DT__00012 = "TXT_DT__00012";
	public const string TXT_DT__00013 = "TXT_DT__00013";
	public const string TXT_DT__00014 = "TXT_DT__00014";
	public const string TXT_DT__00015 = "TXT_DT__00015";
	public const string TXT_DT__00016 = "TXT_DT__00016";
	public const string TXT_DT__00017 = "TXT_DT__00017";
	public const string TXT_DT__00018 = "TXT_DT__00018";
	public const string TXT_DT__00019 = "TXT_DT__00019";
	public const string TXT_DT__00020 = "TXT_DT__00020";
	public const string TXT_DT__00021 = "TXT_DT__00021";
	public const string TXT_DT__00022 = "TXT_DT__00022";
	public const string TXT_DT__00023 = "TXT_DT__00023";
	public const string TXT_DT__00024 = "TXT_DT__00024";
	public const string TXT_DT__00025 = "TXT_DT__00025";
	public const string TXT_DT__00026 = "TXT_DT__00026";
	public const string TXT_DT__00027 = "TXT_DT__00027";
	public const string TXT_DT__00028 = "TXT_DT__00028";
	public const string TXT_DT__00029 = "TXT_DT__00029";
	public const string TXT_DT__00030 = "TXT_DT__00030";
	public const string TXT_DT__00031 = "TXT_DT__00031";
	public const string TXT_DT__00032 = "TXT_DT__00032";
	public const string TXT_DT__00033 = "TXT_DT__00033";
	public const string TXT_DT__00034 = "TXT_DT__00034";
	public const string TXT_DT__00035 = "TXT_DT__00035";
	public const string TXT_DT__00036 = "TXT_DT__00036";
	public const string TXT_DT__00037 = "TXT_DT__00037";
	public const string TXT_DT__00038 = "TXT_DT__00038";
	public const string TXT_DT__00039 = "TXT_DT__00039";
	public const string TXT_DT__00040 = "TXT_DT__00040";
	public const string TXT_DT__00041 = "TXT_DT__00041";
	public const string TXT_DT__00042 = "TXT_DT__00042";
	public const string TXT_DT__00043 = "TXT_DT__00043";
	public const string TXT_DT__00044 = "TXT_DT__00044";
	public const string TXT_DT__00045 = "TXT_DT__00045";
	public const string TXT_DT__00046 = "TXT_DT__00046";
	public const string TXT_DT__00047 = "TXT_DT__00047";
	public const string TXT_DT__00048 = "TXT_DT__00048";
	public const string TXT_DT__00049 = "TXT_DT__00049";
	public const string TXT_DT__00050 = "TXT_DT__00050";
	public const string TXT_DT__00051 = "TXT_DT__00051";
	public const string TXT_DT__00052 = "TXT_DT__00052";

	/// <summary>
	/// Serializable so that LocalSaveData can store the whole record. A new instance sorts by GRADE
	/// in descending order and has no filters.
	/// </summary>
	[Serializable]
	public class LocalSortFilterData
	{
		public SORT Sort = SORT.GRADE;

		/// <summary>
		/// DTTopBaseObj treats an empty dictionary as not yet initialized, replaces it with
		/// SortFilterPopup.GetInitFilterDic() and saves the result.
		/// </summary>
		public Dictionary<FILTER, List<object>> DicFilter = new Dictionary<FILTER, List<object>>();

		public ORDER Order = ORDER.DESC;
	}
}
