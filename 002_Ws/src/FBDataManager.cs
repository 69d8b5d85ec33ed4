/*
 * Static store for the friend-match screens: text label keys, bundle paths and asset names, reward
 * lookups, and two pieces of cross-scene state, the pending invite code and the scene to return
 * to. GetRewards filters the master reward table by the reward group id held in work data and
 * sorts it by range start, and GetRewardsNumMax takes the largest range end from that list.
 * CheckInviteCode pulls any invite code from IntentPlugin, and if one exists it sets up match data
 * and enters the room through FBApiManager. It then either records a callback scene and requests
 * the pre-match scene through the callback, or shows an error dialog. GetCallbackScene consumes
 * the stored scene once and falls back to a default otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ws;
using Ws.WorkData;
using Ws.WorkData.Common;

/// <summary>
/// フレンド対戦の制御に必要なデータを一括管理するクラス
/// </summary>
public class FBDataManager
{
    public static CSDEF.USER.SUPPORTER_STATE SupporterState;

    #region テキストラベル
    public const string TXT_FB__00001 = "TXT_FB__00001";
    public const string TXT_FB__00002 = "TXT_FB__00002";
    public const string TXT_FB__00003 = "TXT_FB__00003";
    public const string TXT_FB__00004 = "TXT_FB__00004";
    public const string TXT_FB__00005 = "TXT_FB__00005";
    public const string TXT_FB__00006 = "TXT_FB__00006";
    public const string TXT_FB__00007 = "TXT_FB__00007";
    public const string TXT_FB__00008 = "TXT_FB__00008";
    public const string TXT_FB__00009 = "TXT_FB__00009";
    public const string TXT_FB__00010 = "TXT_FB__00010";
    public const string TXT_FB__00011 = "TXT_FB__00011";
    public const string TXT_FB__00012 = "TXT_FB__00012";
    public const string TXT_FB__00013 = "TXT_FB__00013";
    public const string TXT_FB__00014 = "TXT_FB__00014";
    public const string TXT_FB__00015 = "TXT_FB__00015";
    public const string TXT_FB__00016 = "TXT_FB__00016";
    public const string TXT_FB__00017 = "TXT_FB__00017";
    public const string TXT_FB__00018 = "TXT_FB__00018";
    public const string TXT_FB__00019 = "TXT_FB__00019";
    public const string TXT_FB__00020 = "TXT_FB__00020";
    public const string TXT_FB__00021 = "TXT_FB__00021";
    public const string TXT_FB__00022 = "TXT_FB__00022";
    public const string TXT_FB__00023 = "TXT_FB__00023";
    public const string TXT_FB__00024 = "TXT_FB__00024";
    public const string TXT_FB__00025 = "TXT_FB__00025";
    public const string TXT_FB__00026 = "TXT_FB__00026";
    public const string TXT_FB__00027 = "TXT_FB__00027";
    public const string TXT_FB__00028 = "TXT_FB__00028";
    public const string TXT_FB__00029 = "TXT_FB__00029";
    public const string TXT_FB__00030 = "TXT_FB__00030";
    public const string TXT_FB__00031 = "TXT_FB__00031";
    public const string TXT_FB__00032 = "TXT_FB__00032";
    public const string TXT_FB__00033 = "TXT_FB__00033";
    public const string TXT_FB__00034 = "TXT_FB__00034";
    public const string TXT_FB__00035 = "TXT_FB__00035";
    public const string TXT_FB__00036 = "TXT_FB__00036";
    public const string TXT_FB__00037 = "TXT_FB__00037";
    public const string TXT_FB__00038 = "TXT_FB__00038";
    public const string TXT_FB__00039 = "TXT_FB__00039";
    public const string TXT_FB__00040 = "TXT_FB__00040";
    public const string TXT_FB__00041 = "TXT_FB__00041";
    public const string TXT_FB__00042 = "TXT_FB__00042";
    public const string TXT_FB__00043 = "TXT_FB__00043";
    public const string TXT_FB__00044 = "TXT_FB__00044";
    public const string TXT_FB__00045 = "TXT_FB__00045";
    public const string TXT_FB__00046 = "TXT_FB__00046";
    public const string TXT_FB__00047 = "TXT_FB__00047";
    public const string TXT_FB__00048 = "TXT_FB__00048";
    public const string TXT_FB__00049 = "TXT_FB__00049";
    public const string TXT_FB__00050 = "TXT_FB__00050";
    public const string TXT_FB__00051 = "TXT_FB__00051";
    public const string TXT_FB__00052 = "TXT_FB__00052";
    public const string TXT_FB__00053 = "TXT_FB__00053";
    public const string TXT_FB__00054 = "TXT_FB__00054";
    public const string TXT_FB__00055 = "TXT_FB__00055";
    public const string TXT_FB__00056 = "TXT_FB__00056";
    public const string TXT_FB__00057 = "TXT_FB__00057";
    public const string TXT_FB__00058 = "TXT_FB__00058";
    public const string TXT_FB__00059 = "TXT_FB__00059";
    public const string TXT_FB__00060 = "TXT_FB__00060";
    public const string TXT_FB__00061 = "TXT_FB__00061";
    public const string TXT_FB__00062 = "TXT_FB__00062";
    public const string TXT_FB__00063 = "TXT_FB__00063";
    public const string TXT_FB__00064 = "TXT_FB__00064";
    public const string TXT_FB__00065 = "TXT_FB__00065";
    public const string TXT_FB__00066 = "TXT_FB__00066";
    public const string TXT_FB__00067 = "TXT_FB__00067";
    public const string TXT_FB__00068 = "TXT_FB__00068";
    public const string TXT_FB__00069 = "TXT_FB__00069";
    public const string TXT_FB__00070 = "TXT_FB__00070";
    public const string TXT_FB__00071 = "TXT_FB__00071";
    public const string TXT_FB__00072 = "TXT_FB__00072";
    public const string TXT_FB__00073 = "TXT_FB__00073";
    public const string TXT_FB__00074 = "TXT_FB__00074";
    public const string TXT_FB__00075 = "TXT_FB__00075";
    public const string TXT_FB__00076 = "TXT_FB__00076";
    public const string TXT_FB__00077 = "TXT_FB__00077";
    public const string TXT_FB__00078 = "TXT_FB__00078";
    public const string TXT_FB__00079 = "TXT_FB__00079";
    public const string TXT_FB__00101 = "TXT_FB__00101";
    public const string TXT_FB__00102 = "TXT_FB__00102";
    public const string TXT_FB__00103 = "TXT_FB__00103";
    public const string TXT_FB__00104 = "TXT_FB__00104";
    public const string TXT_FB__00105 = "TXT_FB__00105";
    public const string TXT_FB__00106 = "TXT_FB__00106";
    public const string TXT_FB__00107 = "TXT_FB__00107";
    public const string TXT_FB__00108 = "TXT_FB__00108";
    public const string TXT_FB__00109 = "TXT_FB__00109";
    public const string TXT_FB__00110 = "TXT_FB__00110";
    public const string TXT_FB__00111 = "TXT_FB__00111";
    public const string TXT_FB__00112 = "TXT_FB__00112";
    public const string TXT_FB__00126 = "TXT_FB__00126";
    public const string TXT_FB__00121 = "TXT_FB__00121";
    public const string TXT_FB__00226 = "TXT_FB__00226";

    public const string TXT_SYS__OK = "TXT_SYS__OK";
    public const string TXT_SL__00020 = "TXT_SL__00020";
    #endregion

    /// <summary>
    /// Only NONE has an explicit value, so HOST is 1 and GUEST is 2.
    /// </summary>
    public enum SIDE
    {
        NONE = 0,
        HOST,
        GUEST,
    }

    public readonly static string BUNDLE_PATH_FB = "ws/menu/match/fb/menu_match_fb";
    public readonly static string BUNDLE_PATH_FB_SUB = "ws/menu/match/fb/menu_match_fb_sub";
    public readonly static string BUNDLE_PATH_MENU_COMMON = "ws/menu/menu_common";

    public const string CODE_BASE = "_";
    public const string CODE_SEPARATOR = "-";
    public const uint CODE_ORDER = 6;

    public readonly static string ASSET_FB_BACKGROUND = "friend_bg_TAB_0001_etc";
    public readonly static string ASSET_FB_TITLE = "friend_title_TAB_0001";

    public readonly static string ASSET_HOME = "FBHomeBaseObj";
    public readonly static string ASSET_FB_CODE_INPUT = "FBInputCodeBaseObj";
    public readonly static string ASSET_FB_ROOM_LIST = "FBRoomListBaseObj";
    public readonly static string ASSET_FB_MATCH_BEFORE_HOST = "FBMatchBeforeHostBaseObj";
    public readonly static string ASSET_FB_MATCH_BEFORE_GUEST = "FBMatchBeforeGuestBaseObj";
    public readonly static string ASSET_FB_INVITE_SELECT = "FBInviteSelectBaseObj";
    public readonly static string ASSET_FB_MATCH_RESULT = "FBMatchResultBaseObj";
    public readonly static string ASSET_FB_FRIEND_REQUEST = "FBFriendRequestBaseObj";
    public readonly static string ASSET_FB_DIALOG_REWARD = "FBDialogRewardObj";

	public readonly static string ASSET_MENU_COMMON_STORE_COIN_REWARD = "StoreCoinRewardObj";
	public readonly static string ASSET_MENU_COMMON_SUPPORT_WINDOW = "SupportWindowPopup";

    /// <summary>
    /// 初回対戦ー報酬リスト取得
    /// </summary>
    /// <returns></returns>
    public static List<Ws.MasterReward> GetRewards()
    {
        // The group id is read from work data on every call, so the result always follows its
        // current value.
        var rewardGroupId = Work.Mode.Fm.FirstMeetingRewardGroupId;

        // Rewards are sorted ascending by range start; if no reward matches the group, the result
        // is an empty list.
        return MasterData.Reward
            .Where(reward => reward.RewardGroupId == rewardGroupId)
            .OrderBy(reward => reward.RewardRangeStart).ToList();
    }

    /// <summary>
    /// 初回対戦ー決められた対戦の上限回数を取得
    /// </summary>
    /// <returns></returns>
    public static uint GetRewardsNumMax()
    {
        // An empty reward list leaves this at 0.
        uint max = 0;
        List<Ws.MasterReward> list = GetRewards();
        foreach (var data in list)
        {
            // Keeps the largest range end seen; for example, ranges ending at 3, 5 and 10 give 10.
            max = (uint)UnityEngine.Mathf.Max((int)data.RewardRangeEnd, (int)max);
        }
        return max;
    }

    /// <summary>
    /// These static fields persist across scene loads until they are reset or overwritten.
    /// </summary>
    static string _InviteCode = string.Empty;           // 招待コード（ディープリンクから受け取るため）
    static string _CallbackScene = string.Empty;        // 遷移先のシーン名

    /// <summary>
    /// 招待コードを受け取ってセットする
    /// </summary>
    public static void SetInviteCode()
    {
        // 招待コードが空でないなら処理しない
        if (IsExistInviteCode() == true)
            return;

        // The plugin value is stored and cleared in the plugin only when it is non-empty, so the
        // same code is not picked up on a later call.
        string code = IntentPlugin.Instance.GetRoomFriend();
        if (code != string.Empty && 0 < code.Length)
        {
            Debug.LogWarning("@CODE " + code);
            // Because of the early return above, a code already stored takes precedence, and a
            // newer plugin code stays in the plugin until ResetInviteCode empties this field.
            _InviteCode = code;
            IntentPlugin.Instance.ClearRoomFriend();
        }

    }

    /// <summary>
    /// 遷移先のシーンをセットする
    /// </summary>
    public static void SetCallbackScene(string callbackScene)
    {
        _CallbackScene = callbackScene;
    }
    /// <summary>
    /// 招待コードをリセットする
    /// </summary>
    public static void ResetInviteCode()
    {
        _InviteCode = string.Empty;
    }
    /// <summary>
    /// 遷移先のシーン名をリセットする
    /// </summary>
    public static void ResetCallbackScene()
    {
        _CallbackScene = string.Empty;
    }
    /// <summary>
    /// 招待コードが存在するかどうかを返す
    /// </summary>
    public static bool IsExistInviteCode()
    {
        // Both null and the empty string count as no code.
        if (string.IsNullOrEmpty(_InviteCode) == false)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 遷移先のシーンが存在するかどうかを返す
    /// </summary>
    public static bool IsExistCallbackScene()
    {
        if (string.IsNullOrEmpty(_CallbackScene) == false)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 招待コードがセットされているかチェックして対戦前シーンに移行する
    /// </summary>
    /// <param name="callbackScene">エラー時の遷移先シーン</param>
    /// <param name="callback">招待コードが存在するときのイベントコールバック</param>
    public static IEnumerator CheckInviteCode(string callbackScene, System.Action<string> callback)
    {
        // 招待コードをセットしているかもしれないので取得する
        SetInviteCode();

		// 招待コードが無ければ処理を抜ける
		if (IsExistInviteCode() == false)
		{
			// With no code, nothing else happens: match data is left untouched and the callback is
			// never invoked.
			yield break;
		}

		// 親からルーム遷移して始まった対戦時のみ、設定
		MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.FRIEND);
		MatchDataManager.Init();
		// The entry request below uses the start info's default deck and the AWAY-side uniform
		// that this call prepares.
		MatchDataManager.startInfo.SetInfoForMatchBefore();
		// Waits for the whole EntryRoom coroutine; its outcome is read afterwards from the work
		// data, not from a return value.
		yield return FBApiManager.GetInstance().EntryRoom(
			MatchDataManager.startInfo.GetDefaultDeckId(),
			MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.AWAY),
			_InviteCode);

		// 招待コードをリセット 
		ResetInviteCode();

        // All three conditions must hold (the room exists, its match state is not NONE, and the
        // entry result was found); any failure falls through to the error dialog.
        if (Work.Mode.Fm.Room.Exists() == true && Work.Mode.Fm.Room.MatchState != CSDEF.MODE_FM.MATCH_STATE.NONE &&
                Work.Result.Mode.Fm.EntryRoom.IsFound == true)
        {
            // 招待からの遷移であり、入室済みの場合は強制的に入室遷移をさせる

            SetCallbackScene(callbackScene);

            // ルーム入室シーンに移行する
            callback("FBMatchBefore");
        }
        else
        {
            // 該当ルームがなくエラー表示して通常遷移する
            SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(TextResources.GetText(TXT_FB__00030), DialogManager.TemplateType.OkOnly, TextResources.GetText(TXT_FB__00018));
            // In this branch the coroutine ends only after the dialog closes, and the callback is
            // never called, so the caller carries on with its usual transition.
            yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
        }

    }

    /// <summary>
    /// フレンド対戦終了後の遷移先シーンを取得する
    /// </summary>
    /// <returns></returns>
    public static string GetCallbackScene(string sceneDefault = "")
    {
        // Priority is the stored callback scene, then sceneDefault, then "FBHome". For example,
        // with "Y" stored, GetCallbackScene("X") returns "Y" and clears it, and a second call
        // returns "X".
        string scene = sceneDefault;
        if (string.IsNullOrEmpty(scene))
        {
            scene = "FBHome";   // ホーム画面
        }
        if(IsExistCallbackScene() == true)
        {
            // The stored scene is used only once, because it is cleared right after being read.
            scene = _CallbackScene;

            // リセットをして次回に備える
            ResetCallbackScene();
        }

        return scene;
    }
}
