/*
 * Reads a single signed pack id from one MasterEmblemPack row, using the table name that the
 * constructor sets.
 */
namespace Ws {
    [System.Serializable]
    public class MasterEmblemPack : MasterBase {

        #region Properties

        // 数値

        /// <summary>パックID</summary>
        public int PackId {
            get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pack_id", 0); }
        }


        #endregion

        #region Methods

        public MasterEmblemPack() {
            this.MsName = "MasterEmblemPack";
        }
        #endregion
    }
}
