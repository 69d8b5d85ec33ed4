using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.Fm
{
    /// <summary>
    /// Fm
    /// </summary>
    [Serializable]
    public sealed class FmWork : WorkNode
    {
        /// <summary>
        /// 解放済みフレンドルーム一覧取得APIレスポンス
        /// </summary>
        private GetUnlockedRoomsWork _getunlockedrooms;
        /// <summary>
        /// フレンドマッチ完了時データ
        /// </summary>
        private EndMatchWork _endmatch;
        /// <summary>
        /// フレンドルーム参加APIレスポンス
        /// </summary>
        private EntryRoomWork _entryroom;
        /// <summary>
        /// フレンドルーム情報取得APIレスポンス
        /// </summary>
        private GetRoomDataWork _getroomdata;

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public FmWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public FmWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public FmWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// 解放済みフレンドルーム一覧取得APIレスポンス
        /// </summary>
        public GetUnlockedRoomsWork GetUnlockedRooms { get { return _getunlockedrooms ?? (_getunlockedrooms = new GetUnlockedRoomsWork(this, "GetUnlockedRooms")); } }

        /// <summary>
        /// フレンドマッチ完了時データ
        /// </summary>
        public EndMatchWork EndMatch { get { return _endmatch ?? (_endmatch = new EndMatchWork(this, "EndMatch")); } }

        /// <summary>
        /// フレンドルーム参加APIレスポンス
        /// </summary>
        public EntryRoomWork EntryRoom { get { return _entryroom ?? (_entryroom = new EntryRoomWork(this, "EntryRoom")); } }

        /// <summary>
        /// フレンドルーム情報取得APIレスポンス
        /// </summary>
        public GetRoomDataWork GetRoomData { get { return _getroomdata ?? (_getroomdata = new GetRoomDataWork(this, "GetRoomData")); } }
    }
}
