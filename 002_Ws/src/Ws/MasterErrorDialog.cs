/*
 * Describes one error dialog row: a title, a message and two buttons, each with a mode enum, a
 * scene name and a label. The row also has a signed result code and a string error code. Every
 * value is looked up from the MasterErrorDialog table on each access, and nothing is cached.
 */
namespace Ws {
    [System.Serializable]
    public class MasterErrorDialog : MasterBase {

        #region Properties

        // 列挙型

        /// <summary>ボタン1の動作種別 (CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE)</summary>
        public CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE Btn1Mode {
            // Both button modes use GetEnum with no fallback argument, like the other enum columns
            // in these master classes.
            get { return MasterData.Manager.Data.GetEnum<CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE>(MsName, idKey, "btn1_mode"); }
        }

        /// <summary>ボタン2の動作種別 (CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE)</summary>
        public CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE Btn2Mode {
            get { return MasterData.Manager.Data.GetEnum<CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE>(MsName, idKey, "btn2_mode"); }
        }

        // 文字列

        /// <summary>タイトル</summary>
        public string Title {
            get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "title", string.Empty); }
        }

        /// <summary>メッセージ</summary>
        public string Message {
            get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "message", string.Empty); }
        }

        /// <summary>ボタン1の遷移先シーン名</summary>
        public string Btn1Scene {
            // Scene names are read with GetStr, while the title, message and labels go through
            // GetStrByStringMaster.
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "btn1_scene", string.Empty);}
        }

        /// <summary>ボタン1のラベル</summary>
        public string Btn1Label {
            get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "btn1_label", string.Empty);}
        }

        /// <summary>ボタン2の遷移先シーン名</summary>
        public string Btn2Scene {
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "btn2_scene", string.Empty);}
        }

        /// <summary>ボタン2のラベル</summary>
        public string Btn2Label {
            get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "btn2_label", string.Empty);}
        }

        // 数値

        /// <summary>result_code</summary>
        public int ResultCode {
            // result_code is read as a signed int, while error_code below is a string column.
            get { return MasterData.Manager.Data.GetInt(MsName, idKey, "result_code", 0); }
        }

        // 文字列

        /// <summary>error_code</summary>
        public string ErrorCode {
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "error_code", string.Empty);}
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the table name for every lookup.
        /// </summary>
        public MasterErrorDialog() {
            this.MsName = "MasterErrorDialog";
        }
        #endregion
    }
}
