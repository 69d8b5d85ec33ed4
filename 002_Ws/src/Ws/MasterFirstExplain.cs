/*
 * Holds five pages, each with a title, a message and an image flag, read from one
 * MasterFirstExplain row. GetTitles, GetMsgs and GetPics each gather the five values of one kind
 * into a read-only list cached on first call, so page n sits at index n - 1 in all three lists.
 * Strings are read with GetStr and flags with GetBool, on every direct property access.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Ws {
    [System.Serializable]
    public class MasterFirstExplain : MasterBase {

        #region Properties

        // 文字列

        /// <summary>第1ページのタイトル</summary>
        public string Title1 {
            // Title and message columns are numbered 1 to 5 by page. Adding a page needs new
            // properties and a new entry in each list method.
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "title1", string.Empty);}
        }

        /// <summary>第1ページのメッセージ</summary>
        public string Msg1 {
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "msg1", string.Empty);}
        }

        /// <summary>第2ページのタイトル</summary>
        public string Title2 {
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "title2", string.Empty);}
        }

        /// <summary>第2ページのメッセージ</summary>
        public string Msg2 {
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "msg2", string.Empty);}
        }

        /// <summary>第3ページのタイトル</summary>
        public string Title3 {
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "title3", string.Empty);}
        }

        /// <summary>第3ページのメッセージ</summary>
        public string Msg3 {
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "msg3", string.Empty);}
        }

        /// <summary>第4ページのタイトル</summary>
        public string Title4 {
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "title4", string.Empty);}
        }

        /// <summary>第4ページのメッセージ</summary>
        public string Msg4 {
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "msg4", string.Empty);}
        }

        /// <summary>第5ページのタイトル</summary>
        public string Title5 {
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "title5", string.Empty);}
        }

        /// <summary>第5ページのメッセージ</summary>
        public string Msg5 {
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "msg5", string.Empty);}
        }

        // flag

        /// <summary>第1ページの画像表示フラグ</summary>
        public bool Pic1 {
            // Each page flag is a boolean column read with false as the last argument.
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "pic1", false);}
        }

        /// <summary>第2ページの画像表示フラグ</summary>
        public bool Pic2 {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "pic2", false);}
        }

        /// <summary>第3ページの画像表示フラグ</summary>
        public bool Pic3 {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "pic3", false);}
        }

        /// <summary>第4ページの画像表示フラグ</summary>
        public bool Pic4 {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "pic4", false);}
        }

        /// <summary>第5ページの画像表示フラグ</summary>
        public bool Pic5 {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "pic5", false);}
        }

        #endregion

        #region Methods

        /// <summary>
        /// 各ページのタイトルを格納したリストを取得します
        /// </summary>
        /// <returns>各ページのタイトルのリスト</returns>
        public ReadOnlyCollection<string> GetTitles() {
            // Returns the list built at the first call, so the titles read then are reused for the
            // life of the instance.
            if (this._GetTitles != null) {
                return this._GetTitles;
            }
            // Lists five entries in page order and keeps whatever each lookup returns, empty or
            // not, so the length is always five. For page 3, GetTitles()[2] is Title3.
            var list = new List<string> {
                Title1,
                Title2,
                Title3,
                Title4,
                Title5,
            };
            // Wraps the local list read-only and stores it in _GetTitles before returning it.
            return this._GetTitles = new ReadOnlyCollection<string>(list);
        }

        /// <summary>
        /// 各ページのメッセージを格納したリストを取得します。
        /// </summary>
        /// <returns>各ページのメッセージのリスト</returns>
        public ReadOnlyCollection<string> GetMsgs() {
            // Same caching as GetTitles, using _GetMsgs.
            if (this._GetMsgs != null) {
                return this._GetMsgs;
            }
            // Messages follow the same page order, so GetMsgs()[i] belongs with GetTitles()[i].
            var list = new List<string> {
                Msg1,
                Msg2,
                Msg3,
                Msg4,
                Msg5,
            };
            return this._GetMsgs = new ReadOnlyCollection<string>(list);
        }

        /// <summary>
        /// 各ページの画像表示フラグを格納したリストを取得します。
        /// </summary>
        /// <returns>各ページの画像表示フラグのリスト</returns>
        public ReadOnlyCollection<bool> GetPics() {
            if (this._GetPics != null) {
                return this._GetPics;
            }
            // Flags are in page order, so GetPics()[0] is Pic1, the image flag of page 1.
            var list = new List<bool> {
                Pic1,
                Pic2,
                Pic3,
                Pic4,
                Pic5,
            };
            return this._GetPics = new ReadOnlyCollection<bool>(list);
        }

        /// <summary>
        /// Sets MsName to the table that the fifteen properties read from.
        /// </summary>
        public MasterFirstExplain() {
            this.MsName = "MasterFirstExplain";
        }
        /// <summary>
        /// Caches for the three list methods, each null until its method's first call.
        /// </summary>
        private ReadOnlyCollection<string> _GetTitles;
        private ReadOnlyCollection<string> _GetMsgs;
        private ReadOnlyCollection<bool> _GetPics;
        #endregion
    }
}
