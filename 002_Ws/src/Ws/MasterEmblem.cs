/*
 * Reads an emblem's type enum, name and initial-ownership flag from one MasterEmblem row, calling
 * the lookup on every access.
 */
namespace Ws {
    [System.Serializable]
    public class MasterEmblem : MasterBase {

        #region Properties

        // 列挙型

        /// <summary>エンブレム種別 (CSDEF.EMBLEM.TYPE)</summary>
        public CSDEF.EMBLEM.TYPE Type {
            get { return MasterData.Manager.Data.GetEnum<CSDEF.EMBLEM.TYPE>(MsName, idKey, "type"); }
        }

        // 文字列

        /// <summary>エンブレム名</summary>
        public string Name {
            get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "name", string.Empty); }
        }

        // flag

        /// <summary>最初から取得しているかフラグ</summary>
        public bool HasInitially {
            // Read as a boolean column with false as the last argument.
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "has_initially", false);}
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the table name for the three lookups.
        /// </summary>
        public MasterEmblem() {
            this.MsName = "MasterEmblem";
        }
        #endregion
    }
}
