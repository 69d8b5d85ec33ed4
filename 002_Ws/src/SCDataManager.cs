/// <summary>
/// Shared constants for the stamp screens. The TXT keys are text-resource ids whose values equal
/// their names, so one constant serves as both dictionary key and lookup id. The file also holds
/// the per-deck stamp limit, the bundle paths and prefab names to load, and a mode enum.
/// </summary>
public class SCDataManager
{
	public const string TXT_SYS__OK = "TXT_SYS__OK";
	public const string TXT_SYS__CANCEL = "TXT_SYS__CANCEL";
	public const string TXT_SC__00001 = "TXT_SC__00001";
	public const string TXT_SC__00002 = "TXT_SC__00002";
	public const string TXT_SC__00003 = "TXT_SC__00003";
	public const string TXT_SC__00004 = "TXT_SC__00004";
	public const string TXT_SC__00005 = "TXT_SC__00005";
	public const string TXT_SC__00006 = "TXT_SC__00006";
	public const string TXT_SC__00007 = "TXT_SC__00007";
	public const string TXT_SC__00008 = "TXT_SC__00008";
	public const string TXT_SC__00009 = "TXT_SC__00009";
	public const string TXT_SC__00010 = "TXT_SC__00010";
	public const string TXT_SC__00011 = "TXT_SC__00011";
	public const string TXT_SC__00012 = "TXT_SC__00012";
	public const string TXT_SC__00013 = "TXT_SC__00013";
	public const string TXT_SC__00014 = "TXT_SC__00014";
	public const string TXT_SC__00015 = "TXT_SC__00015";

	public static readonly uint DECK_STAMP_NUM_MAX = 10;

	/// <summary>
	/// The bundle paths pair with the asset names below: the base bundle is loaded first, then a
	/// named prefab is taken from it.
	/// </summary>
	public static readonly string BUNDLE_PATH_SC_BASE = "ws/menu/stamp/menu_stamp";
	public static readonly string BUNDLE_PATH_SC_SUB = "ws/menu/stamp/menu_stamp_sub";
	public static readonly string ASSET_SC_TOP = "SCTopBaseObj";
	public static readonly string ASSET_SC_DIALOG_CATEGORY = "SCDialogCategoryObj";

	/// <summary>
	/// NONE is the first member, so a default STAMP_MODE value is NONE.
	/// </summary>
	public enum STAMP_MODE
	{
		NONE
		, DECK
		, OWN
	}
}
