/*
 * Static shared state for the CR screens, with no instance members. It holds text-resource keys,
 * cached EP bonus values, the last stage and rank, bundle and asset names, and three flags.
 * Because the values are static, they outlast scene changes, so one scene can set a value for a
 * later scene to read. EventFlag switches the readers shown, including getCampaignText, from the
 * normal Road to Glory data to the event data. getCampaignText joins the names of the campaigns
 * running now.
 */
using Ws;
using Ws.WorkData;
using Ws.WorkData.Common;

/// <summary>
/// CRDataManager
/// </summary>
public class CRDataManager
{
    /// <summary>
    /// Keys passed to TextResources.GetText. Each constant's digits match its key padded to five
    /// digits, for example TXT_CR_0064 is "TXT_CR__00064".
    /// </summary>
    public const string TXT_CR_0028 = "TXT_CR__00028";
    public const string TXT_CR_0023 = "TXT_CR__00023";
    public const string TXT_CR_0054 = "TXT_CR__00054";
    public const string TXT_CR_0031 = "TXT_CR__00031";
    public const string TXT_CR_0043 = "TXT_CR__00043";
    public const string TXT_CR_0060 = "TXT_CR__00060";
    public const string TXT_CR_0050 = "TXT_CR__00050";
    public const string TXT_CR_0004 = "TXT_CR__00004";
    public const string TXT_CR_0039 = "TXT_CR__00039";
    public const string TXT_CR_0065 = "TXT_CR__00065";
    public const string TXT_CR_0046 = "TXT_CR__00046";
    public const string TXT_CR_0057 = "TXT_CR__00057";
    public const string TXT_CR_0006 = "TXT_CR__00006";
    public const string TXT_CR_0051 = "TXT_CR__00051";
    public const string TXT_CR_0040 = "TXT_CR__00040";
    public const string TXT_CR_0045 = "TXT_CR__00045";
    public const string TXT_CR_0032 = "TXT_CR__00032";
    public const string TXT_CR_0048 = "TXT_CR__00048";
    public const string TXT_CR_0047 = "TXT_CR__00047";
    public const string TXT_CR_0056 = "TXT_CR__00056";
    public const string TXT_CR_0055 = "TXT_CR__00055";
    public const string TXT_CR_0053 = "TXT_CR__00053";
    public const string TXT_CR_0044 = "TXT_CR__00044";
    public const string TXT_CR_0035 = "TXT_CR__00035";
    public const string TXT_CR_0009 = "TXT_CR__00009";
    public const string TXT_CR_0003 = "TXT_CR__00003";
    public const string TXT_CR_0010 = "TXT_CR__00010";
    public const string TXT_CR_0069 = "TXT_CR__00069";
    public const string TXT_CR_0066 = "TXT_CR__00066";
    public const string TXT_CR_0068 = "TXT_CR__00068";
    public const string TXT_CR_0064 = "TXT_CR__00064";
    public const string TXT_CR_0062 = "TXT_CR__00062";
    public const string TXT_CR_0063 = "TXT_CR__00063";
    public const string TXT_CR_0030 = "TXT_CR__00030";
    public const string TXT_CR_0001 = "TXT_CR__00001";
    public const string TXT_CR_0007 = "TXT_CR__00007";
    public const string TXT_CR_0052 = "TXT_CR__00052";
    public const string TXT_CR_0027 = "TXT_CR__00027";
    public const string TXT_CR_0036 = "TXT_CR__00036";
    public const string TXT_CR_0025 = "TXT_CR__00025";
    public const string TXT_CR_0008 = "TXT_CR__00008";
    public const string TXT_CR_0026 = "TXT_CR__00026";
    public const string TXT_CR_0071 = "TXT_CR__00071";
    public const string TXT_CR_0070 = "TXT_CR__00070";
    public const string TXT_CR_0033 = "TXT_CR__00033";
    public const string TXT_CR_0034 = "TXT_CR__00034";
    public const string TXT_CR_0049 = "TXT_CR__00049";
    public const string TXT_CR_0058 = "TXT_CR__00058";
    public const string TXT_CR_0022 = "TXT_CR__00022";
    public const string TXT_CR_0024 = "TXT_CR__00024";
    public const string TXT_CR_0005 = "TXT_CR__00005";
    public const string TXT_CR_0072 = "TXT_CR__00072";
    public const string TXT_CR_0002 = "TXT_CR__00002";
    public const string TXT_CR_0029 = "TXT_CR__00029";
    public const string TXT_CR_0018 = "TXT_CR__00018";
    public const string TXT_CR_0021 = "TXT_CR__00021";
    public const string TXT_CR_0013 = "TXT_CR__00013";
    public const string TXT_CR_0017 = "TXT_CR__00017";
    public const string TXT_CR_0012 = "TXT_CR__00012";
    public const string TXT_CR_0061 = "TXT_CR__00061";
    public const string TXT_CR_0041 = "TXT_CR__00041";
    public const string TXT_CR_0059 = "TXT_CR__00059";
    public const string TXT_CR_0042 = "TXT_CR__00042";
    public const string TXT_CR_0015 = "TXT_CR__00015";
    public const string TXT_CR_0016 = "TXT_CR__00016";
    public const string TXT_CR_0020 = "TXT_CR__00020";
    public const string TXT_CR_0037 = "TXT_CR__00037";
    public const string TXT_CR_0067 = "TXT_CR__00067";

    /// <summary>EpBonusCnt プロパティ</summary>
    public static uint EpBonusCnt { get; set; }
    /// <summary>NeedEpBonus プロパティ</summary>
    public static uint NeedEpBonus { get; set; }
    /// <summary>LastStageId プロパティ</summary>
    public static uint LastStageId { get; set; }
    /// <summary>
    /// Set by CRAfterAddTotalEPBaseObj.init from the match result and compared there with the
    /// unlocked stage's UnlockRankPrevStage.
    /// </summary>
    public static uint LastRank { get; set; }

    /// <summary>
    /// The bundle every load in these scenes uses; each scene unloads it after taking an asset.
    /// </summary>
    public static readonly string CR_MAIN_BUNDLE = "ws/menu/match/cr/cr_main";
    public static readonly string CR_MAIN_BG_IMG_ASSET = "Match_img_rtgl_bg_003";
    public static readonly string CR_MAIN_OPEN_LWF_FILE = "Match_eff_road_unlock01_lwf";
    public static readonly string CR_MAIN_OPEN_LWF_INFO = "Match_eff_road_unlock01_info";
    public static readonly string CR_MAIN_OPEN_LWF_FILE2 = "Match_eff_road_unlock02_lwf";
    public static readonly string CR_MAIN_OPEN_LWF_INFO2 = "Match_eff_road_unlock02_info";
    /// <summary>
    /// {0:D4} pads the stage id with leading zeros to four digits.
    /// </summary>
    public static readonly string CR_STAGE_BG_ASSET = "Rtgl_bg_stage_{0:D4}_etc";

    /// <summary>
    /// When true, readers use the event stage and event campaign lists instead of the normal ones.
    /// </summary>
    public static bool EventFlag
    {
        get
        {
            return bEvent;
        }

        set
        {
            bEvent = value;
        }
    }

    /// <summary>
    /// Set true by CRAfterSeasonPopupObj.onClickOk before it leaves the scene; nothing here resets
    /// it.
    /// </summary>
    public static bool ScrollSec
    {
        get
        {
            return bScrollSec;
        }

        set
        {
            bScrollSec = value;
        }
    }

    public static bool ScrollSecStage
    {
        get
        {
            return bScrollSecStage;
        }

        set
        {
            bScrollSecStage = value;
        }
    }

    /// <summary>
    /// Backing fields start false and, being static, keep their values until they are set again.
    /// </summary>
    private static bool bEvent = false;
    private static bool bScrollSec = false;
    private static bool bScrollSecStage = false;

    /// <summary>
    /// Returns the names of the campaigns active now, separated by single spaces, or an empty
    /// string if none are active. Example: A active, B ended, C active gives "A C".
    /// </summary>
    public static string getCampaignText()
    {
        string campText = string.Empty;

        // Campaign periods are compared with the time from WTTime.GetNowJST.
        System.DateTime nowTime = WTTime.GetNowJST();
        WorkNodeDic<CampaignWork> camplist = Ws.WorkData.Work.Mode.RoadToGlory.Campaigns;
        if ( CRDataManager.EventFlag == true )
        {
            camplist = Ws.WorkData.Work.Mode.RoadToGlory.EventCampaigns;
        }
        string delimiter = string.Empty;
        foreach (var campaign in camplist)
        {
            // The period includes its start and excludes its end, so a campaign whose EndDt equals
            // now is left out.
            if (campaign.StartDt <= nowTime && nowTime < campaign.EndDt)
            {
                var masterdata = Ws.MasterData.Campaign[campaign.CampaignId];
                campText = campText + delimiter + masterdata.CampaignName;
                // The delimiter is empty before the first name, so the result has no leading
                // space.
                delimiter = " ";
            }
        }

        return campText;
    }
}
