/*
 * Acts as the parent node for the user.* call results. Each property lazily builds a child node
 * keyed by the call name, with this UserWork as parent, and caches it in its own private field.
 * The properties share no state beyond the base node, and no order is required, since reading one
 * child never creates another. Two result types are reused across keys: MigrationSettingResultWork
 * for SetGameCenterId, SetGoogleId and AuthGarvetraId, and MigrationResultWork for the three
 * MigrateBy keys, giving six separate instances. The using directives bring in the namespace of
 * each child type.
 */
using Ws.WorkData.Result.User.SearchUser;
using Ws.WorkData.Result.User.OpenMail;
using Ws.WorkData.Result.User.OpenMails;
using Ws.WorkData.Result.User.GetCardBook;
using Ws.WorkData.Result.User.CheckNgWord;
using Ws.WorkData.Result.User.GetUserStats;
using Ws.WorkData.Result.User.GetMigrationInfo;
using Ws.WorkData.Result.User.MigrationSettingResult;
using Ws.WorkData.Result.User.MigrationResult;
using Ws.WorkData.Result.User.GetOtherUserData;
using Ws.WorkData.Result.User.UseRecoveryItem;

namespace Ws.WorkData.Result.User
{
        /// <summary>
        /// <para>userアクセスのレスポンスを表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class UserWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public UserWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public UserWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
                                        : base(rootDic, dicKey)
                {
                }

                /// <summary>
                /// サーバー契約親コンストラクタ
                /// サーバーから渡されるパラメータは独立したJson要素に自動的にツリー化されるため
                /// このコンストラクタは機能しません
                /// </summary>
                /// <param name="parent">親ノードの参照.</param>
                /// <param name="dicKey">親ノードの連想配列キー.</param>
                public UserWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// プレイヤー情報アクセスのレスポンスを表すクラス
                /// </summary>
                public SearchUserWork SearchUser
                {
                        // Every getter in this class follows the same lazy pattern, so a new call
                        // result is added as one property plus one private field.
                        get
                        {
                                // The first read of SearchUser builds the child under the key
                                // SearchUser and stores it, and a second read returns that same
                                // object.
                                return _searchuser ?? (_searchuser = new SearchUserWork(this, "SearchUser"));
                        }
                }
                /// <summary>
                /// Each backing field is written only by its own getter and stays null until that
                /// getter runs.
                /// </summary>
                private SearchUserWork _searchuser;

                /// <summary>
                /// 自分情報アクセスのレスポンス  (4.3対応) （レベルブースト対応）
                /// </summary>
                public GetMyInfoWork GetMyInfo
                {
                        // GetMyInfoWork comes from the SearchUser namespace, not from a GetMyInfo
                        // namespace, so its using directive is the SearchUser one.
                        get
                        {
                                // The child is created under the key GetMyInfo and cached in
                                // _getmyinfo.
                                return _getmyinfo ?? (_getmyinfo = new GetMyInfoWork(this, "GetMyInfo"));
                        }
                }
                /// <summary>
                /// This field holds the GetMyInfo child after its first access.
                /// </summary>
                private GetMyInfoWork _getmyinfo;

                /// <summary>
                /// メール受け取りアクセスのレスポンスを表すクラス
                /// </summary>
                public OpenMailWork OpenMail
                {
                        // OpenMail and OpenMails are different types under different keys. Reading
                        // one does not create or fill the other.
                        get
                        {
                                // The child is built once under the key OpenMail and then returned
                                // from the cache.
                                return _openmail ?? (_openmail = new OpenMailWork(this, "OpenMail"));
                        }
                }
                private OpenMailWork _openmail;

                /// <summary>
                /// 複数メール受け取りアクセスのレスポンスを表すクラス
                /// </summary>
                public OpenMailsWork OpenMails
                {
                        // OpenMails uses OpenMailsWork, which holds a reward collection instead of
                        // a single reward.
                        get
                        {
                                // The child is created under the key OpenMails on first access and
                                // cached.
                                return _openmails ?? (_openmails = new OpenMailsWork(this, "OpenMails"));
                        }
                }
                /// <summary>
                /// This field holds the OpenMails child and is written only by its getter.
                /// </summary>
                private OpenMailsWork _openmails;

                /// <summary>
                /// プレイヤー図鑑データ取得アクセスのレスポンスを表すクラス
                /// </summary>
                public GetCardBookWork GetCardBook
                {
                        // The card book result is a single-string node, built lazily like the
                        // others.
                        get
                        {
                                // The child is created under the key GetCardBook and reused
                                // afterwards.
                                return _getcardbook ?? (_getcardbook = new GetCardBookWork(this, "GetCardBook"));
                        }
                }
                /// <summary>
                /// This field stays null until GetCardBook is first read.
                /// </summary>
                private GetCardBookWork _getcardbook;

                /// <summary>
                /// プレイヤー名禁止ワードチェックアクセスのレスポンスを表すクラス
                /// </summary>
                public CheckNgWordWork CheckNgWord
                {
                        // The NG-word check result is exposed through the same lazy pattern.
                        get
                        {
                                // The child is created under the key CheckNgWord and cached in
                                // _checkngword.
                                return _checkngword ?? (_checkngword = new CheckNgWordWork(this, "CheckNgWord"));
                        }
                }
                /// <summary>
                /// This field holds the CheckNgWord child after its first access.
                /// </summary>
                private CheckNgWordWork _checkngword;

                /// <summary>
                /// プレイヤー統計データ取得アクセスのレスポンスを表すクラス  (4.3対応)
                /// </summary>
                public GetUserStatsWork GetUserStats
                {
                        // The user stats result holds its own lazily built WorkNodeDic, so two
                        // levels of lazy creation happen on first use.
                        get
                        {
                                // The child is built under the key GetUserStats and reused on
                                // later reads.
                                return _getuserstats ?? (_getuserstats = new GetUserStatsWork(this, "GetUserStats"));
                        }
                }
                /// <summary>
                /// This field is written only by the GetUserStats getter.
                /// </summary>
                private GetUserStatsWork _getuserstats;

                /// <summary>
                /// 引き継ぎ指定アクセスのレスポンスを表すクラス(4.3対応)
                /// </summary>
                public GetMigrationInfoWork GetMigrationInfo
                {
                        // The migration info result is built lazily under its call name.
                        get
                        {
                                // The child is created under the key GetMigrationInfo and returned
                                // from the cache afterwards.
                                return _getmigrationinfo ?? (_getmigrationinfo = new GetMigrationInfoWork(this, "GetMigrationInfo"));
                        }
                }
                /// <summary>
                /// This field stays null until GetMigrationInfo is accessed.
                /// </summary>
                private GetMigrationInfoWork _getmigrationinfo;

                /// <summary>
                /// プレイヤーデータ引き継ぎ データ引き継ぎ時用の情報（Game center用）を指定アクセスのレスポンスを表すクラス(4.3対応)
                /// </summary>
                public MigrationSettingResultWork SetGameCenterId
                {
                        // This is the first of three properties that share
                        // MigrationSettingResultWork. Only the key differs, so SetGameCenterId and
                        // SetGoogleId return different objects that read different data.
                        get
                        {
                                // The child is created under the key SetGameCenterId and cached in
                                // its own field.
                                return _setgamecenterid ?? (_setgamecenterid = new MigrationSettingResultWork(this, "SetGameCenterId"));
                        }
                }
                /// <summary>
                /// This cache is separate from the other two MigrationSettingResultWork caches.
                /// </summary>
                private MigrationSettingResultWork _setgamecenterid;

                /// <summary>
                /// プレイヤーデータ引き継ぎ データ引き継ぎ時用の情報(Google Plus用）を設定するアクセスのレスポンスを表すクラス(4.3対応)
                /// </summary>
                public MigrationSettingResultWork SetGoogleId
                {
                        // This is the second MigrationSettingResultWork instance, under the key
                        // SetGoogleId.
                        get
                        {
                                // The child is built once and reused, independently of
                                // SetGameCenterId.
                                return _setgoogleid ?? (_setgoogleid = new MigrationSettingResultWork(this, "SetGoogleId"));
                        }
                }
                /// <summary>
                /// This field holds the SetGoogleId child only.
                /// </summary>
                private MigrationSettingResultWork _setgoogleid;

                /// <summary>
                /// プレイヤーデータ引き継ぎ データ引き継ぎ時用の情報（kid認証用）を設定するアクセスのレスポンスを表すクラス(4.3対応)
                /// </summary>
                public MigrationSettingResultWork AuthGarvetraId
                {
                        // This is the third MigrationSettingResultWork instance, built lazily
                        // under the key AuthGarvetraId.
                        get
                        {
                                // The backing field name differs from the key, but the key
                                // "AuthGarvetraId" is the value that is actually read.
                                return _authkonamiid ?? (_authkonamiid = new MigrationSettingResultWork(this, "AuthGarvetraId"));
                        }
                }
                /// <summary>
                /// This field caches the AuthGarvetraId child and is written only by that getter.
                /// </summary>
                private MigrationSettingResultWork _authkonamiid;

                /// <summary>
                /// プレイヤーデータ引き継ぎ プレイヤーデータ（EXリクエスト含む）を引き継ぎアクセスのレスポンスを表すクラス(4.3対応)
                /// </summary>
                public MigrationResultWork MigrateByGameCenterId
                {
                        // This is the first of three properties that share MigrationResultWork,
                        // each with its own key and cache.
                        get
                        {
                                // The child is created under the key MigrateByGameCenterId on
                                // first access.
                                return _migratebygamecenterid ?? (_migratebygamecenterid = new MigrationResultWork(this, "MigrateByGameCenterId"));
                        }
                }
                /// <summary>
                /// This cache is separate from the other two MigrationResultWork fields.
                /// </summary>
                private MigrationResultWork _migratebygamecenterid;

                /// <summary>
                /// プレイヤーデータ引き継ぎ プレイヤーデータ（EXリクエスト含む）を引き継ぎアクセスのレスポンスを表すクラス(4.3対応)
                /// </summary>
                public MigrationResultWork MigrateByGoogleId
                {
                        // This is the second MigrationResultWork instance, under the key
                        // MigrateByGoogleId.
                        get
                        {
                                // The child is built once and returned from _migratebygoogleid
                                // afterwards.
                                return _migratebygoogleid ?? (_migratebygoogleid = new MigrationResultWork(this, "MigrateByGoogleId"));
                        }
                }
                /// <summary>
                /// This field holds the MigrateByGoogleId child only.
                /// </summary>
                private MigrationResultWork _migratebygoogleid;

                /// <summary>
                /// プレイヤーデータ引き継ぎ プレイヤーデータ（EXリクエスト含む）を引き継ぎアクセスのレスポンスを表すクラス(4.3対応)
                /// </summary>
                public MigrationResultWork MigrateByGarvetraId
                {
                        // This is the third MigrationResultWork instance, with its own cache apart
                        // from the other two migrate properties.
                        get
                        {
                                // The backing field name differs from the key, but
                                // "MigrateByGarvetraId" is the key that is read.
                                return _migratebykonamiid ?? (_migratebykonamiid = new MigrationResultWork(this, "MigrateByGarvetraId"));
                        }
                }
                /// <summary>
                /// This field caches the MigrateByGarvetraId child and is written only by that
                /// getter.
                /// </summary>
                private MigrationResultWork _migratebykonamiid;

                /// <summary>
                /// 他チームのプレーヤー名アクセスのレスポンスを表すクラス(4.3対応)
                /// </summary>
                public GetOtherUserDataWork GetOtherUserData
                {
                        // The other-user data result holds a lazily built collection of
                        // OtherUserWork.
                        get
                        {
                                // The child is created under the key GetOtherUserData and reused
                                // afterwards.
                                return _getotheruserdata ?? (_getotheruserdata = new GetOtherUserDataWork(this, "GetOtherUserData"));
                        }
                }
                /// <summary>
                /// This field stays null until GetOtherUserData is read.
                /// </summary>
                private GetOtherUserDataWork _getotheruserdata;

                /// <summary>
                /// 回復アイテム使用アクセスのレスポンスを表すクラス(4.3対応)
                /// </summary>
                public UseRecoveryItemWork UseRecoveryItem
                {
                        // The recovery item result is the last child, built the same way as the
                        // others.
                        get
                        {
                                // The child is created under the key UseRecoveryItem and cached in
                                // _userecoveryitem.
                                return _userecoveryitem ?? (_userecoveryitem = new UseRecoveryItemWork(this, "UseRecoveryItem"));
                        }
                }
                /// <summary>
                /// This field is written only by the UseRecoveryItem getter.
                /// </summary>
                private UseRecoveryItemWork _userecoveryitem;

        }

}
