/*
 * Shared state and helpers for the eleven-match mode. WORK.Local holds one LocalWorkData for the
 * session, with the game mode, view, match type, room role, difficulty and room-entry input.
 * COMMON holds the mode enums and bundle constants. It also has helpers that check a user card,
 * restore the saved current card with fallbacks into the first deck, find an EM master row by
 * group and difficulty, and decide whether a difficulty is unlocked. DummyMarkerInfo reads role
 * marker positions from tagged children and spreads several markers evenly between two points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ws;
using WorkDeck = Ws.WorkData.Common.DeckWork;

namespace TBElevenMatch
{
    /// <summary>
    /// 保存しない情報も含めたデータ管理クラス
    /// </summary>
    [Serializable]
    public class LocalWorkData
    {
        /// <summary> 現在セットしているユーザーカードID </summary>
        public UInt64 currentCardId;

        /// <summary> 現在選択しているEMのマスターID </summary>
        public uint CurrentEmId { get; set; }

        /// <summary> 現在のゲームモード </summary>
        public COMMON.GameMode GameMode { get; private set; }

        /// <summary> 現在のビュー </summary>
        public COMMON.ViewType ViewType { get; private set; }

        /// <summary> ノーマルモードのマッチタイプ </summary>
        public COMMON.NormalMatchType NormalMatchType { get; set; }

        /// <summary> フレンド対戦の参加タイプ </summary>
        public COMMON.RoomType RoomType { get; set; }

        /// <summary> マッチ系統ID取得用 </summary>
        public uint MatchGroupId { get; set; }

        /// <summary> 難易度 </summary>
        public CSDEF.EM.DIFFICULTY Difficulty { get; set; }

        /// <summary> エントリーIDの入力内容保持変数 </summary>
        public string EntryRoomCode { get; set; }

        /// <summary> 参加者が入力する対戦相手となるホストのユーザーID </summary>
        public UInt64 EntryHostUserId { get; set; }

        /// <summary>
        /// ゲームモード指定のセット
        /// </summary>
        public void SetGameMode( COMMON.GameMode mode , COMMON.ViewType view = COMMON.ViewType.None ) {
            // A view of None is stored as MatchSelect, so after this call ViewType is never None.
            GameMode = mode;
            if( view == COMMON.ViewType.None ) {
                view = COMMON.ViewType.MatchSelect;
            }
            ViewType = view;
        }

        public bool IsRandomMatch() { return GameMode == COMMON.GameMode.Normal && NormalMatchType == COMMON.NormalMatchType.RandomMatch; }
        public bool IsFriendMatch() { return GameMode == COMMON.GameMode.Normal && NormalMatchType == COMMON.NormalMatchType.FriendMatch; }
        /// <summary>
        /// Host and guest are only reported inside a normal-mode friend match; RoomType alone is
        /// not enough.
        /// </summary>
        public bool IsHost() { return IsFriendMatch() && RoomType == COMMON.RoomType.Host; }
        public bool IsGuest() { return IsFriendMatch() && RoomType == COMMON.RoomType.Guest; }
    }

    /// <summary>
    /// 11人抜き局所データアクセスクラス
    /// </summary>
    public class WORK
    {
        private static LocalWorkData s_LocalWorkData = null;
        /// <summary>
        /// Created on first access and then shared by every caller for the rest of the session.
        /// </summary>
        public static LocalWorkData Local {
            get {
                if( s_LocalWorkData == null ) {
                    s_LocalWorkData = new LocalWorkData();
                }
                return s_LocalWorkData;
            }
        }
    }

    /// <summary>
    /// 11人抜きの共通定義
    /// </summary>
    public class COMMON
    {
        // モード士
        public enum GameMode
        {
            Normal ,
            Event ,
        }

        // ノーマルモード時のマッチタイプ
        public enum NormalMatchType
        {
            RandomMatch ,
            FriendMatch ,
        }

        // フレンドマッチの参加タイプ
        public enum RoomType
        {
            Host = 0 ,      // 主催者
            Guest = 1 ,     // ゲスト
        }

        // 表示タイプ
        public enum ViewType
        {
            None = 0 ,
            MatchSelect ,   // マッチ選択
            DiffSelect ,    // 難易度選択
            RoomSelect ,    // ルーム入力(フレンド対戦)
        }

        /// <summary> アセットバンドルのパス </summary>
        public const string BUNDLE_PATH = "ws/menu/match/tb/menu_match_tb_eleven_match";
        /// <summary> サブシーン用アセットバンドルのパス </summary>
        public const string BUNDLE_SUB_PATH = "ws/menu/match/tb/menu_match_tb_eleven_match_sub";
        /// <summary> 購入ストアのID </summary>
        public const uint STORE_ID = 3;
        /// <summary> 最初の説明で使用する説明文のID </summary>
        public const uint FIRST_EXPLAIN_ID = 3;

        /// <summary> 決闘リーダー用マーカー取得用タグ </summary>
        public const string DUMMY_MARKER_TAG = "TBnxRoleMarker";
        /// <summary> 決闘リーダー用マーカー取得用フォーマット名 </summary>
        public const string DUMMY_MARKER_NAME = "DummyMark_{0}_{1}";

        /// <summary> ユーザーカードの有効性チェック </summary>
        /// <param name="userCardId"></param>
        /// <returns>有効ならtrue</returns>
        public static bool IsValidUserCardId( UInt64 userCardId ) {
            // An id of 0, or an id that is not present, is rejected before the indexer below.
            if( userCardId == 0 || !Ws.WorkData.Work.User.Cards.ContainsKey( userCardId ) ) {
                return false;
            }

            // A key that is present can still hold a null entry, a card id of 0 or a deleted card;
            // all three count as invalid.
            var card = Ws.WorkData.Work.User.Cards[userCardId];
            if( card == null || card.CardId == 0 || card.IsDeleted() ) {
                return false;
            }
            return true;
        }

        /// <summary> 現在セットしているユーザーカードIDのロードと有効性チェック </summary>
        /// <returns></returns>
        public static UInt64 LoadCurrenUserCardId() {
            UInt64 cardId = 0;

            var data = Ws.LocalSaveData.LoadElevenMatchData();
            if( data != null && IsValidUserCardId( data.currentCardId ) ) {
                cardId = data.currentCardId;
            }
            // データが無いか指定のカードIDがおかしければ、デッキの1枚目のカードIDを取得
            if( cardId == 0 ) {
                var deck = Ws.WorkData.Work.User.Decks.FirstOrDefault();
                var pos = deck.CpPosIndex;
                var array = deck.GetPosUserCardIds();
                // CpPosIndex is 1-based and 0 means no slot, so for example a value of 3 reads
                // array[2].
                if( pos != 0 && pos <= array.Count) {
                    pos--;
                    cardId = IsValidUserCardId( array[pos] ) ? array[pos] : 0;
                }
                // それでも無ければ、デッキから最初の正しいカードIDを取得
                if( cardId == 0 ) {
                    foreach( var id in array ) {
                        if( IsValidUserCardId( id ) ) {
                            cardId = id;
                            break;
                        }
                    }
                }
            }
            return cardId;
        }

        /// <summary> 現在セットしているユーザーカードIDのセーブ </summary>
        /// <param name="userCardId"></param>
        public static void SaveCurrenUserCardId( UInt64 userCardId ) {
            // When nothing is saved yet, the shared WORK.Local instance is used and saved, so its
            // currentCardId is changed as well.
            var data = LocalSaveData.LoadElevenMatchData();
            if( data == null ) {
                data = WORK.Local;
            }
            data.currentCardId = userCardId;
            LocalSaveData.SaveElevenMatchData( data );
        }

        /// <summary> 難易度と系統IDからマスターを取得 </summary>
        /// <param name="matchGroupId"></param>
        /// <param name="diff"></param>
        /// <returns></returns>
        public static MasterEmMatch GetMasterEmMatch( uint matchGroupId , CSDEF.EM.DIFFICULTY diff ) {
            // Returns the first master row with both the group id and the difficulty, or null when
            // none has them.
            foreach( var match in MasterData.EmMatch ) {
                if( match.EmMatchGroupId == matchGroupId && match.Difficulty == ( uint )diff ) {
                    return match;
                }
            }
            return null;
        }

        /// <summary> ロックされているかどうかを取得 </summary>
        /// <param name="matchGroupId"></param>
        /// <param name="diff"></param>
        /// <returns></returns>
        public static bool IsUnlockedDifficulty( uint matchGroupId , CSDEF.EM.DIFFICULTY diff ) {
            // EASY is always unlocked, with no checks on cleared difficulty or user level.
            if( diff == CSDEF.EM.DIFFICULTY.EASY ) {
                return true;
            }

            var userMatch = Ws.WorkData.Work.Mode.Em.Matches.GetMatchFromGroupId( matchGroupId );
            // A group the user has no match record for counts as cleared difficulty 0.
            var clearedDiff = userMatch != null ? userMatch.ClearedDifficulty : 0;
            var userLv = Ws.WorkData.Work.User.Level;

            var match = GetMasterEmMatch( matchGroupId , diff );
            if( match != null ) {
                // Each difficulty needs the one just below it cleared; for example, a master
                // difficulty of 3 needs a cleared difficulty of at least 2, plus the master's
                // unlock user level.
                var cond01 = clearedDiff >= match.Difficulty - 1;
                var cond02 = userLv >= match.UnlockUserLevel;
                return cond01 && cond02;
            }
            // A difficulty with no master row is always locked.
            return false;
        }
    }

    /// <summary>
    /// 利用するresourcesが小さいので、作成してよかったかどうか微妙なクラス
    /// </summary>
    public class DummyMarkerInfo
    {
        /// <summary>
        /// For each role, xy holds the position of marker 0 and zw the position of marker 1.
        /// </summary>
        private Dictionary<CSDEF.CARD.ROLE , Vector4> _roleVecDic = new Dictionary<CSDEF.CARD.ROLE , Vector4>();

        public void Initialize( Transform root ) {
            var tmpDict = new Dictionary<string , RectTransform>(); 
            // Only direct children of root are read. Two tagged children with the same name make
            // Add throw.
            foreach( Transform t in root ) {
                if( !t.CompareTag( COMMON.DUMMY_MARKER_TAG ) ) {
                    continue;
                }
                var rt = t as RectTransform;
                if( rt != null ) {
                    tmpDict.Add( t.name , rt );
                }
            }

            // Looks up markers for role values 1 through 13. A role is only recorded when its
            // marker 0 exists; without marker 1, the last point is the same as the first.
            for( int i = 1; i < 14; i++ ) {
                var role = ( CSDEF.CARD.ROLE )i;

                RectTransform rt;
                var name1 = string.Format( COMMON.DUMMY_MARKER_NAME , role.ToString().ToUpper() , 0 );
                if( tmpDict.TryGetValue( name1 , out rt ) ) {
                    var a = rt.localPosition.x;
                    var b = rt.localPosition.y;
                    var name2 = string.Format( COMMON.DUMMY_MARKER_NAME , role.ToString().ToUpper() , 1 );
                    var c = tmpDict.TryGetValue( name2 , out rt ) ? rt.localPosition.x : a;
                    var d = tmpDict.TryGetValue( name2 , out rt ) ? rt.localPosition.y : b;

                    // Add throws when a role is already present, so Initialize must run only once
                    // per instance.
                    _roleVecDic.Add( role , new Vector4( a , b , c , d ) );
                }
            }
        }

        /// <summary>
        /// Places marker idx of num along the line from the first point to the last. For num 3, idx
        /// 0, 1 and 2 give r 0, 0.5 and 1. A single marker sits at the midpoint, and an idx past
        /// num-1 is clamped to the last point. A num of 0 or an unknown role gives Vector2.zero.
        /// </summary>
        public Vector2 GetRoleMarkerPos( CSDEF.CARD.ROLE role , int idx , int num ) {
            if( num == 0 || !_roleVecDic.ContainsKey( role ) ) {
                return Vector2.zero;
            }

            var vec = _roleVecDic[role];
            var first = new Vector2( vec.x , vec.y );
            var last = new Vector2( vec.z , vec.w );

            var r = .5f;
            if( num > 1 ) {
                r = Mathf.Clamp01( ( float )idx / ( num - 1 ) );
            }
            var resVec = Vector2.LerpUnclamped( first , last , r );
            return resVec;
        }
    }
}
