/*
 * Handle onto one PreMasterErrorDialog row that describes an error dialog, keyed by both an int
 * result code and a string error code. Each of the two buttons has an ERROR_DIALOG_BTN_MODE, a raw
 * scene name read with GetStr, and a label read with GetStrByStringMaster. The title and message
 * also go through GetStrByStringMaster.
 */
using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    /// result_code(int)	リザルトコード
    /// error_code(string)	エラーコード
    /// title(string)	見出し
    /// message(string)	本文
    /// btn1_mode(CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE)	ボタン1：処理
    /// btn1_scene(string)	ボタン1：遷移先シーン名
    /// btn1_label(string)	ボタン1：見出し
    /// btn2_mode(CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE)	ボタン2：処理
    /// btn2_scene(string)	ボタン2：遷移先シーン名
    ///btn2_label(string)	ボタン2：見出し
    ///</summary>
    [Serializable]
    public class PreMasterErrorDialog : MasterErrorDialog
    {
        /// <summary>
        /// The MasterErrorDialog constructor runs before this body, so the name assigned below is
        /// the one left in MsName.
        /// </summary>
        public PreMasterErrorDialog()
        {
            // This equals the class name, which MasterDataAccessor<PreMasterErrorDialog> uses for
            // enumeration, so both paths read the same table.
            MsName = "PreMasterErrorDialog";
        }

        ///<summary>リザルトコード</summary>
        public int ResultCode => MasterData.Manager.Data.GetInt(MsName, idKey, "result_code");

        ///<summary>エラーコード</summary>
        public string ErrorCode => MasterData.Manager.Data.GetStr(MsName, idKey, "error_code");

        ///<summary>見出し</summary>
        public string Title => MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "title");

        ///<summary>本文</summary>
        public string Message => MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "message");

        ///<summary>ボタン1：処理</summary>
        public CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE Btn1Mode => MasterData.Manager.Data.GetEnum<CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE>(MsName, idKey, "btn1_mode");

        ///<summary>ボタン1：遷移先シーン名</summary>
        public string Btn1Scene => MasterData.Manager.Data.GetStr(MsName, idKey, "btn1_scene");

        ///<summary>ボタン1：見出し</summary>
        public string Btn1Label => MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "btn1_label");

        ///<summary>ボタン2：処理</summary>
        public CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE Btn2Mode => MasterData.Manager.Data.GetEnum<CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE>(MsName, idKey, "btn2_mode");

        ///<summary>ボタン2：遷移先シーン名</summary>
        public string Btn2Scene => MasterData.Manager.Data.GetStr(MsName, idKey, "btn2_scene");

        ///<summary>ボタン2：見出し</summary>
        public string Btn2Label => MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "btn2_label");

    }
}
