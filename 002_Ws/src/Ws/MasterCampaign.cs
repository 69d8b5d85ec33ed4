/*
 * Row view over the "MasterCampaign" table. Every property is a live read of one column for the
 * row selected by idKey, and nothing is cached, so values follow whatever MasterData.Manager
 * currently holds. Numeric columns are read as unsigned integers defaulting to 0 and text columns
 * through GetStr, except CampaignName, which goes through GetStrByStringMaster.
 */
using UnityEngine;

#pragma warning disable 1591
namespace Ws
{
    [System.Serializable]
    public class MasterCampaign : MasterBase
    {
        /// <summary>
        /// MsName must match the table name in MasterData.Manager.Data, since every getter passes
        /// it as the first key.
        /// </summary>
        public MasterCampaign()
        {
            MsName = "MasterCampaign";
        }

        /// <summary>
        /// キャンペーン種別
        /// </summary>
        public uint CampaignCat         { get { return MasterData.Manager.Data.GetUint(MsName, idKey, "campaign_cat", 0); } }

        /// <summary>
        /// 値1
        /// </summary>
        public uint Value1         { get { return MasterData.Manager.Data.GetUint(MsName, idKey, "value1", 0); } }

        /// <summary>
        /// 値2
        /// </summary>
        public uint Value2         { get { return MasterData.Manager.Data.GetUint(MsName, idKey, "value2", 0); } }

        /// <summary>
        /// 値3
        /// </summary>
        public uint Value3         { get { return MasterData.Manager.Data.GetUint(MsName, idKey, "value3", 0); } }

        /// <summary>
        /// jsオプションパラメータ
        /// </summary>
        public string OptJs         { get { return MasterData.Manager.Data.GetStr(MsName, idKey, "opt_js", ""); } }

        /// <summary>
        /// キャンペーン名
        /// </summary>
        public string CampaignName         { get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "campaign_name", ""); } }

        /// <summary>
        /// キャンペーンアイコンマスターID
        /// </summary>
        public uint CampaignIconId         { get { return MasterData.Manager.Data.GetUint(MsName, idKey, "campaign_icon_id", 0); } }

        /// <summary>
        /// イベントキャンペーンアイコンマスターID
        /// </summary>
        public uint EventCampaignIconId         { get { return MasterData.Manager.Data.GetUint(MsName, idKey, "event_campaign_icon_id", 0); } }
    }
}
#pragma warning restore 1591 // コメントの警告を切る
