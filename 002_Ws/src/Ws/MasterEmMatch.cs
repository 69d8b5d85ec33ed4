/*
 * Reads a match's group id, difficulty and two unlock levels from one MasterEmMatch row, each an
 * unsigned column looked up on every access.
 */
namespace Ws {
    [System.Serializable]
    public class MasterEmMatch : MasterBase {

        #region Properties

        // 数値

        /// <summary>EMマッチグループID</summary>
        public uint EmMatchGroupId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "em_match_group_id", 0);}
        }

        /// <summary>難易度</summary>
        public uint Difficulty {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "difficulty", 0);}
        }

        /// <summary>アンロックユーザレベル</summary>
        public uint UnlockUserLevel {
            // The user-level and card-level unlock values are separate columns. This class does
            // not compare either one against any other value.
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "unlock_user_level", 0);}
        }

        /// <summary>アンロックカードレベル</summary>
        public uint UnlockCardLevel {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "unlock_card_level", 0);}
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the table name that all four lookups use.
        /// </summary>
        public MasterEmMatch() {
            this.MsName = "MasterEmMatch";
        }
        #endregion
    }
}
