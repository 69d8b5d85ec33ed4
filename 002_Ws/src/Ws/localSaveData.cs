/*
 * Holds the game's device-local settings and progress in one static DataPack, which is read from
 * and written to an Aes-encrypted file under Application.persistentDataPath. Most Load methods
 * first call load_data, which reads the file once per process (or writes the current pack when no
 * file exists) and then return one field of the in-memory pack. Save methods change a field and
 * call save_data, which writes the whole pack again. Load and save errors are logged instead of
 * thrown. After a failed load, the in-memory pack stays in use and later calls try the file again.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.IO;

namespace Ws
{
    //--------------------------------------------------------------------------        
    /// <summary>
    /// 端末のローカルに保存するデータ
    /// </summary>        
    public sealed class LocalSaveData
    {
        //誰かが知ったところで意味がない、と思っていたものは
        //↑↑↑↑↑のコメントでいいじゃろう精神でやっていると
        //別の人が聞いてもわからないし、変更されたときにわからなくなるので
        //誰でもなーんの意味で定義されているかはっきりとわかるように
        //定数化しています。
        private static readonly string CRYPT_KEY_STRING = "YOUR_32_CHARACTER_CRYPT_KEY_HERE";
        /// <summary>
        /// This is the volume the four volume loaders return when that volume's string field is
        /// still null, meaning it was never saved.
        /// </summary>
        private const float DefaultVolume = 0.8f;

        #region 内部クラス
        /// <summary>
        /// This is the single object handed to Aes.SaveFile and returned by Aes.LoadFile. The
        /// initializers below give the values seen when no file exists yet or after ClearData.
        /// </summary>
        [System.Serializable]
        private class DataPack
        {
            /// <summary>
            /// This flag is not written to the file. It only tells load_data whether this process
            /// has read the file yet, and a newly created pack starts with false.
            /// </summary>
            [System.NonSerialized]
            public bool isLoaded = false;

            public string PlayerId;
            public CSDEF.OPTION.LANGUAGE Language;
            public string AuthToken;
            // マッチセーブデータ
            public match.MatchLocalSaveData Match;

            public bool isCheckedLoginBonus;

            // オーディオボリュームは文字列で保持する（実数を保持するとBinaryFormatterでデータのサイズが大きくなってしまうため）
            public string SeVolume;
            public string BgmVolume;
            public string StadiumVolume;
            public string VoiceVolume;
            // ミュートフラグ
            public bool SeMute;
            public bool BgmMute;
            public bool StadiumMute;
            public bool VoiceMute;

            public MatchDeckIdList MatchDeckIdList;

            public CSDEF.OPTION.GRAPHIC MatchGraphic;
            public CSDEF.OPTION.GRAPHIC CardGraphic;

            public bool RareFiveLock = false;

            /// <summary>
            /// DateTime.MinValue stands for "not set yet", so any real date compares later than it.
            /// </summary>
            public DateTime LastDispNews = DateTime.MinValue;

            //表示済のポップアップお知らせID{ポップアップ表示期間(終了日時), タイトル画面でポップアップ表示した日時}
            //（TYPEフィールドやフラグ値は無視して項目登録するため、Keyのみでもってるが、protocol上は別物扱い
            //同一お知らせIDのTYPEフィールドと、ポップアップ表示期間およびタイトル画面でポップアップ表示した日時が同じ場合は上書き&表示)
            public Dictionary<uint, DateTime> DispPopupAnns = new Dictionary<uint, DateTime>();
            //表示済のタイムラインお知らせID{タイムライン表示期間(終了日時), アニメーション再生したか}（TYPEフィールドやフラグ値は無視して項目登録するため、Keyのみでもってるが、protocol上は別物扱い）
            public Dictionary<uint, DateTime> DispAnimeAnns = new Dictionary<uint, DateTime>();

            //最新のトッププレイヤーID
            public uint LastTmNo = 0;
            //表示済のトッププレイヤーID
            public uint LastTmId = 0;

            //最終表示ファイナリストトッププレイヤーID
            public uint DispPopupFinalistTmNo = 0;
            //表示済ファイナリストトッププレイヤーID
            public uint DispPopupFinalistTmId = 0;

            //表示済のメールIDリスト
            public List<ulong> DispPopupMail = new List<ulong>();


            public CSDEF.TUTORIAL.PROGRESS TutorialProgress;
            /// <summary>
            /// TutorialFlags is used as a bit set. SaveTutorialFlags adds or removes bits and
            /// LoadTutorialFlags tests them.
            /// </summary>
            public TutorialDataManager.TUTORIAL_FLAGS TutorialFlags;

            public string TeamNameLong = null;
            public string TeamNameShort = null;

            //11人対戦用ローカルワークデータ
            public TMDataManager.LocalData TmData = new TMDataManager.LocalData();

            //11人対戦用ローカルワークデータ
            public TBElevenMatch.LocalWorkData ElevenMatchData = new TBElevenMatch.LocalWorkData();

            /// <summary>
            /// Null or empty means no id has been made yet; LoadOrCreateGuid fills it on first use.
            /// </summary>
            public string Guid = null;
            public DateTime VsModeNowBonusChallengeDate = DateTime.MinValue;

            //表示済の表示する情報リスト{Key|情報欄表示のScheduleId(=Key), Value|見た時間(表示期間の終了DateTime)}
            public Dictionary<int, DateTime> DispCoinStoreItemList = new Dictionary<int, DateTime>();

            public DateTime LastDispPBStoreItem = DateTime.MinValue;

            //情報一覧から表示した情報スケジュールId
            public uint LastInfoListScheduleId = 0;
            //情報詳細から表示した情報スケジュールId
            public uint LastInfoDetailScheduleId = 0;

            public CSDEF.OPTION.LANGUAGE_VOICE LanguageVoice;

            /// <summary>
            /// -1 is what each of the nine uniform, socks and emblem loaders returns until an id
            /// has been saved.
            /// </summary>
            public int HomeUniformMainColorId = -1;
            public int HomeUniformSubColorId = -1;
            public int AwayUniformMainColorId = -1;
            public int AwayUniformSubColorId = -1;
            public int HomeUniformId = -1;
            public int HomeSocksId = -1;
            public int AwayUniformId = -1;
            public int AwaySocksId = -1;
            public int TeamEmblemId = -1;
            public int NationalFlagId = 260; // 日本は260

            //一度費やすと無駄に最大サイズにアロケートされるわね・・・
            public ulong[] FirstExplainFlags = new ulong[8];//512個のフラグを作る

            public Review.SRLocalData SRLocalData = new Review.SRLocalData();

            /// <summary>
            /// True until it is saved as false.
            /// </summary>
            public bool IsEnableAutoLoginPGS = true;

            //カード一覧ソート/フィルタアイテムのローカル保持用
            public SortFilterPopup.SortFilterParam CardListSortFilterParam = new SortFilterPopup.SortFilterParam();
            //編成ソート/フィルタアイテムのローカル保存データ
            public FormationData.LocalSortFilterData FormationSortFilterParam = new FormationData.LocalSortFilterData();
            //編成ソート/フィルタアイテムのローカル保存データ
            public DTDataManager.LocalSortFilterData DirectorySortFilterParam = new DTDataManager.LocalSortFilterData();
        }
        #endregion

        /// <summary>
        /// This is the one live pack used by every method. load_data replaces it with the object
        /// read from the file, and ClearData replaces it with a fresh one, so references taken from
        /// it earlier may stop being the ones that get saved.
        /// </summary>
        private static DataPack s_DataPack = new DataPack();

        private static string getDataPath() {
            // This is a fixed file name in the platform's per-application writable folder, and
            // save and load both use it.
            return Application.persistentDataPath + "/localdata.bytes";
        }

        private static void save_data()
        {
            string path = getDataPath();
            // Any exception from writing is logged and swallowed. Callers go on with the in-memory
            // values even when the file was not updated.
            try { Aes.SaveFile( path, CRYPT_KEY_STRING, s_DataPack ); }
            catch( Exception e ) { Debug.LogError( e ); }
        }
        private static void load_data()
        {
            // The file is read at most once per process. isLoaded is set only on success, so a
            // throwing or null read is retried on the next call.
            if( s_DataPack.isLoaded == false )
            {
                string path = getDataPath();
                if( File.Exists( path ) == false )
                {
                    // With no file yet, the current in-memory pack is written so that later loads
                    // find a file.
                    save_data();
                    s_DataPack.isLoaded = true;
                }
                else
                {
                    try
                    {
                        DataPack tmp = Aes.LoadFile<DataPack>( path, CRYPT_KEY_STRING );
                        // A null result keeps the existing pack and leaves isLoaded false.
                        if( tmp != null )
                        {
                            s_DataPack = tmp;
                            // The loaded pack's isLoaded is false because that field is not
                            // stored, so it is marked here.
                            s_DataPack.isLoaded = true;
                        }
                    }
                    catch( Exception e ) { Debug.LogError( e ); }
                }
            }
        }

        public static void ClearData()
        {
            // The fresh pack has isLoaded false, so the next Load call reads back the file this
            // save has just written.
            s_DataPack = new DataPack(); // オンメモリのデータ削除
            save_data(); // 上書き保存
        }

        //--------------------------------------------------------------------------
        // プレイヤーのレコードID
        public static string LoadPlayerId()
        {
            load_data();
            return s_DataPack.PlayerId;
        }
        public static void SavePlayerId( string playerId )
        {
            load_data();
            {
                // 空白文字列が保存されようとしていたら、nullに変更。
                s_DataPack.PlayerId = ( string.IsNullOrEmpty( playerId ) == true ) ? ( null ) : ( playerId );
            }
            save_data();
        }

        //--------------------------------------------------------------------------
        public static string LoadAuthToken()
        {
            load_data();
            // A token that was never saved comes back as an empty string instead of null.
            return s_DataPack.AuthToken ?? string.Empty;
        }
        public static void SaveAuthToken( string authToken )
        {
            load_data();
            s_DataPack.AuthToken = authToken;
            save_data();
        }

        //--------------------------------------------------------------------------
        //言語設定
        public static CSDEF.OPTION.LANGUAGE LoadLanguage()
        {
            load_data();
            CSDEF.OPTION.LANGUAGE language = s_DataPack.Language;
            // NO_USE means no language was chosen. In that case the device language picks one, but
            // the choice is not saved, so it is worked out again on every call until SaveLanguage
            // stores a value.
            if( language == CSDEF.OPTION.LANGUAGE.NO_USE )
            {
                // iOS、Androidのみ対応 言語コードをstringでもらって比較してしまうとコードが存在しなくて比較できないので、ここで比較する
                switch( Application.systemLanguage )
                {
                    //日本語
                    case SystemLanguage.Japanese:
                        language = CSDEF.OPTION.LANGUAGE.JPN;
                        break;

                    //英語
                    case SystemLanguage.English:
                        language = CSDEF.OPTION.LANGUAGE.ENG;
                        break;

                    //韓国語
                    case SystemLanguage.Korean:
                        language = CSDEF.OPTION.LANGUAGE.KOR;
                        break;

                    //中国語
                    case SystemLanguage.Chinese:
                    // Plain, simplified and traditional Chinese all map to CHT.
                    case SystemLanguage.ChineseSimplified:
                    case SystemLanguage.ChineseTraditional:
                        language = CSDEF.OPTION.LANGUAGE.CHT;
                        break;

                    //上記以下の判定の際は英語で表示
                    default:
                        // Any other device language, for example French, falls back to ENG.
                        language = CSDEF.OPTION.LANGUAGE.ENG;
                        break;
                }
            }
            return language;
        }
        public static void SaveLanguage( CSDEF.OPTION.LANGUAGE language )
        {
            s_DataPack.Language = language;
            save_data();
        }

        public static CSDEF.OPTION.LANGUAGE_VOICE LoadLanguageVoice()
        {
            // The stored LanguageVoice is never read here. This always logs a warning and returns
            // TONY_JPN, while SaveLanguageVoice still writes the field.
            Debug.LogWarning( "LoadLanguageVoiceは削除予定です。WorkDataの値を用いるようにしてください" );
            return CSDEF.OPTION.LANGUAGE_VOICE.TONY_JPN;
        }
        public static void SaveLanguageVoice( CSDEF.OPTION.LANGUAGE_VOICE language )
        {
            s_DataPack.LanguageVoice = language;
            save_data();
        }

        //--------------------------------------------------------------------------
        // マッチデータ
        public static match.MatchLocalSaveData Match
        {
            // The setter writes the file at once. The getter loads first and then returns the
            // stored object itself.
            set { s_DataPack.Match = value; save_data(); }
            get
            {
                load_data();
                return s_DataPack.Match;
            }
        }
        //--------------------------------------------------------------------------
        //オーディオボリューム（SE）
        public static float LoadSeVolume()
        {
            load_data();
            string seVolume = s_DataPack.SeVolume;
            // If nothing was saved this gives 0.8; a stored "0.5" gives 0.5.
            float volume = ( seVolume != null ) ? float.Parse( seVolume ) : DefaultVolume;
            return volume;
        }
        public static void SaveSeVolume( float volume )
        {
            float saveVolume = volume;
            // The value is clamped to 0..1 before storing. For example, 1.3 is saved as "1", -0.2
            // as "0" and 0.45 as "0.45".
            if( saveVolume < 0 ) { saveVolume = 0; }
            else if( saveVolume > 1 ) { saveVolume = 1; }
            s_DataPack.SeVolume = saveVolume.ToString();
            save_data();
        }
        //--------------------------------------------------------------------------
        //オーディオボリューム（BGM）
        public static float LoadBgmVolume()
        {
            load_data();
            string bgmVolume = s_DataPack.BgmVolume;
            // Same null-to-0.8 rule as LoadSeVolume.
            float volume = ( bgmVolume != null ) ? float.Parse( bgmVolume ) : DefaultVolume;
            return volume;
        }
        public static void SaveBgmVolume( float volume )
        {
            float saveVolume = volume;
            // Same 0..1 clamp as SaveSeVolume.
            if( saveVolume < 0 ) { saveVolume = 0; }
            else if( saveVolume > 1 ) { saveVolume = 1; }
            s_DataPack.BgmVolume = saveVolume.ToString();
            save_data();
        }
        //--------------------------------------------------------------------------
        //オーディオボリューム（スタジアム）
        public static float LoadStadiumVolume()
        {
            load_data();
            string stadiumVolume = s_DataPack.StadiumVolume;
            // Same null-to-0.8 rule as LoadSeVolume.
            float volume = ( stadiumVolume != null ) ? float.Parse( stadiumVolume ) : DefaultVolume;
            return volume;
        }
        public static void SaveStadiumVolume( float volume )
        {
            float saveVolume = volume;
            // Same 0..1 clamp as SaveSeVolume.
            if( saveVolume < 0 ) { saveVolume = 0; }
            else if( saveVolume > 1 ) { saveVolume = 1; }
            s_DataPack.StadiumVolume = saveVolume.ToString();
            save_data();
        }
        //--------------------------------------------------------------------------
        //オーディオボリューム（ボイス）
        public static float LoadVoiceVolume()
        {
            load_data();
            string voiceVolume = s_DataPack.VoiceVolume;
            // Same null-to-0.8 rule as LoadSeVolume.
            float volume = ( voiceVolume != null ) ? float.Parse( voiceVolume ) : DefaultVolume;
            return volume;
        }
        public static void SaveVoiceVolume( float volume )
        {
            float saveVolume = volume;
            // Same 0..1 clamp as SaveSeVolume.
            if( saveVolume < 0 ) { saveVolume = 0; }
            else if( saveVolume > 1 ) { saveVolume = 1; }
            s_DataPack.VoiceVolume = saveVolume.ToString();
            save_data();
        }

        //--------------------------------------------------------------------------
        //オーディオミュート（SE）
        public static bool LoadSeMute()
        {
            load_data();
            // A mute flag reads false until it has been saved as true.
            bool seMute = s_DataPack.SeMute;
            return seMute;
        }
        public static void SaveSeMute( bool state )
        {
            s_DataPack.SeMute = state;
            save_data();
        }

        //--------------------------------------------------------------------------
        //オーディオミュート（BGM）
        public static bool LoadBgmMute()
        {
            load_data();
            bool bgmMute = s_DataPack.BgmMute;
            return bgmMute;
        }
        public static void SaveBgmMute( bool state )
        {
            s_DataPack.BgmMute = state;
            save_data();
        }
        //--------------------------------------------------------------------------
        //オーディオミュート（スタジアム）
        public static bool LoadStadiumMute()
        {
            load_data();
            bool stadiumMute = s_DataPack.StadiumMute;
            return stadiumMute;
        }
        public static void SaveStadiumMute( bool state )
        {
            s_DataPack.StadiumMute = state;
            save_data();
        }
        //--------------------------------------------------------------------------
        //オーディオミュート（ボイス）
        public static bool LoadVoiceMute()
        {
            load_data();
            bool voiceMute = s_DataPack.VoiceMute;
            return voiceMute;
        }
        public static void SaveVoiceMute( bool state )
        {
            s_DataPack.VoiceMute = state;
            save_data();
        }

        //--------------------------------------------------------------------------
        public static void SaveMatchDeckIdList( MatchDeckIdList matchDeckIdList )
        {
            // The caller's object itself is stored, so later changes to it are written by the next
            // save of any field.
            s_DataPack.MatchDeckIdList = matchDeckIdList;
            save_data();
        }
        public static MatchDeckIdList LoadMatchDeckIdList()
        {
            load_data();
            // Null when no deck list has been saved, since the field has no initializer.
            return s_DataPack.MatchDeckIdList;
        }

        //--------------------------------------------------------------------------
        public static void SaveMatchGraphic( CSDEF.OPTION.GRAPHIC graphic )
        {
            s_DataPack.MatchGraphic = graphic;
            save_data();
        }
        public static CSDEF.OPTION.GRAPHIC LoadMatchGraphic()
        {
            load_data();
            return s_DataPack.MatchGraphic;
        }
        public static void SaveCardGraphic( CSDEF.OPTION.GRAPHIC graphic )
        {
            s_DataPack.CardGraphic = graphic;
            save_data();
        }
        public static CSDEF.OPTION.GRAPHIC LoadCardGraphic()
        {
            load_data();
            return s_DataPack.CardGraphic;
        }
        //--------------------------------------------------------------------------
        //アニメーション／低速フリック演出高画質ロック
        public static void SaveRareFiveLock( bool bLock )
        {
            s_DataPack.RareFiveLock = bLock;
            save_data();
        }
        public static bool LoadRareFiveLock()
        {
            load_data();
            return s_DataPack.RareFiveLock;
        }

        //ログインボーナス確認済みかフラグの保存
        public static void SaveLoginBonusFlag( bool isChecked )
        {
            s_DataPack.isCheckedLoginBonus = isChecked;
            save_data();
        }
        //ログインボーナス確認済みかフラグの取得
        public static bool LoadLoginBonusFlag()
        {
            load_data();
            return s_DataPack.isCheckedLoginBonus;
        }

        //最新のお知らせより新しい日時を起動時に判定するワークエリア
        //（ローカルの取得データを利用、起動直下がローカルベースであるためローカルセーブにして保持する。
        //ローカルベースは未取得データを出さないため、正しく動く）
        public static void SaveLastDispNews( DateTime LastDispNews )
        {
            s_DataPack.LastDispNews = LastDispNews;
            save_data();
        }
        public static DateTime LoadLastDispNews()
        {
            load_data();
            // Returns DateTime.MinValue until a date has been saved.
            return s_DataPack.LastDispNews;
        }

        //「お知らせが表示済み」データの保存
        //お知らせの表示を実施したお知らせIDをlocalはs_DataPackの中で保持する
        /// <summary>
        /// ポップアップお知らせの表示場所の表示has判定用ワークエリア
        /// （①TYPEフィールド、②ポップアップ表示期間(終了日timestamp)、③タイトル画面でポップアップ表示したか(表示したtimestamp) の小さい方を採用
        /// （相手のログインステータスにより②か③のうち小さい方は開きのズレは出る可能性あり、①で更新抑制。DBを信じるかこちらを信じるかだけ、完全一致はない。）
        /// </summary>
        public static void SaveDispPopupAnns( Dictionary<uint, DateTime> DispPopupAnns )
        {
            s_DataPack.DispPopupAnns = DispPopupAnns;
            save_data();
        }
        public static Dictionary<uint, DateTime> LoadDispPopupAnns()
        {
            load_data();
            // A null dictionary is replaced with an empty one, so callers always get an object.
            // The returned dictionary is the pack's own, so entries added to it are written by the
            // next save of any field.
            if( s_DataPack.DispPopupAnns == null ) { s_DataPack.DispPopupAnns = new Dictionary<uint, DateTime>(); }
            return s_DataPack.DispPopupAnns;
        }
        /// <summary>
        /// タイムラインお知らせの表示場所の表示has判定用ワークエリア
        /// {Key|タイムライン表示期間(終了日timestamp), Value|アニメーション再生したか(表示したtimestamp)} の小さい方を採用
        /// （相手のログインステータスにより開きのズレは出る可能性あり、Keyで更新抑制。DBを信じるかこちらを信じるかだけ、完全一致はない。）
        /// </summary>
        public static void SaveDispAnimeAnns( Dictionary<uint, DateTime> DispAnimeAnns )
        {
            s_DataPack.DispAnimeAnns = DispAnimeAnns;
            save_data();
        }
        public static Dictionary<uint, DateTime> LoadDispAnimeAnns()
        {
            load_data();
            // Same null guard and shared-instance rule as LoadDispPopupAnns.
            if( s_DataPack.DispAnimeAnns == null ) { s_DataPack.DispAnimeAnns = new Dictionary<uint, DateTime>(); }
            return s_DataPack.DispAnimeAnns;
        }

        //--------------------------------------------------------------------------
        public static void SaveLastTmNo( uint LastTmNo )
        {
            s_DataPack.LastTmNo = LastTmNo;
            save_data();
        }
        public static uint LoadLastTmNo()
        {
            load_data();
            // Returns 0 until a number has been saved, which is the field's initial value.
            return s_DataPack.LastTmNo;
        }
        //--------------------------------------------------------------------------
        public static void SaveLastTmId( uint LastTmId )
        {
            s_DataPack.LastTmId = LastTmId;
            save_data();
        }
        public static uint LoadLastTmId()
        {
            load_data();
            return s_DataPack.LastTmId;
        }

        //--------------------------------------------------------------------------
        public static void SaveDispPopupFinalistTmNo( uint DispPopupFinalistTmNo )
        {
            s_DataPack.DispPopupFinalistTmNo = DispPopupFinalistTmNo;
            save_data();
        }
        public static uint LoadDispPopupFinalistTmNo()
        {
            load_data();
            return s_DataPack.DispPopupFinalistTmNo;
        }
        //--------------------------------------------------------------------------
        public static void SaveDispPopupFinalistTmId( uint DispPopupFinalistTmId )
        {
            s_DataPack.DispPopupFinalistTmId = DispPopupFinalistTmId;
            save_data();
        }
        public static uint LoadDispPopupFinalistTmId()
        {
            load_data();
            return s_DataPack.DispPopupFinalistTmId;
        }

        //--------------------------------------------------------------------------
        public static void SaveDispPopupMail( List<ulong> DispPopupMail )
        {
            // The list is stored by reference, so later changes to it through the caller's
            // variable are included in later saves.
            s_DataPack.DispPopupMail = DispPopupMail;
            save_data();
        }
        public static List<ulong> LoadDispPopupMail()
        {
            load_data();
            // A null list becomes an empty one. Mail ids added to the returned list change the
            // pack directly and are written by the next save.
            if( s_DataPack.DispPopupMail == null ) { s_DataPack.DispPopupMail = new List<ulong>(); }
            return s_DataPack.DispPopupMail;
        }

        //--------------------------------------------------------------------------
        public static void SaveTutorialProgress( CSDEF.TUTORIAL.PROGRESS TutorialProgress )
        {
            s_DataPack.TutorialProgress = TutorialProgress;
            save_data();
        }
        public static CSDEF.TUTORIAL.PROGRESS LoadTutorialProgress()
        {
            load_data();
            // Returns whatever value was stored; with no file this is the enum's default value 0.
            return s_DataPack.TutorialProgress;
        }
        //--------------------------------------------------------------------------
        public static void SaveTeamNameLong( string TeamNameLong )
        {
            s_DataPack.TeamNameLong = TeamNameLong;
            save_data();
        }
        public static string LoadTeamNameLong()
        {
            load_data();
            // Null until a name is saved, since the field starts as null; the same holds for the
            // short name.
            return s_DataPack.TeamNameLong;
        }
        //--------------------------------------------------------------------------
        public static void SaveTeamNameShort( string TeamNameShort )
        {
            s_DataPack.TeamNameShort = TeamNameShort;
            save_data();
        }
        public static string LoadTeamNameShort()
        {
            load_data();
            return s_DataPack.TeamNameShort;
        }
        //--------------------------------------------------------------------------
        public static void SaveHomeUniformMainColorId( int HomeUniformMainColorId )
        {
            s_DataPack.HomeUniformMainColorId = HomeUniformMainColorId;
            save_data();
        }
        public static int LoadHomeUniformMainColorId()
        {
            load_data();
            return s_DataPack.HomeUniformMainColorId;
        }
        //--------------------------------------------------------------------------
        public static void SaveHomeUniformSubColorId( int HomeUniformSubColorId )
        {
            s_DataPack.HomeUniformSubColorId = HomeUniformSubColorId;
            save_data();
        }
        public static int LoadHomeUniformSubColorId()
        {
            load_data();
            return s_DataPack.HomeUniformSubColorId;
        }
        //--------------------------------------------------------------------------
        public static void SaveAwayUniformMainColorId( int AwayUniformMainColorId )
        {
            s_DataPack.AwayUniformMainColorId = AwayUniformMainColorId;
            save_data();
        }
        public static int LoadAwayUniformMainColorId()
        {
            load_data();
            return s_DataPack.AwayUniformMainColorId;
        }
        //--------------------------------------------------------------------------
        public static void SaveAwayUniformSubColorId( int AwayUniformSubColorId )
        {
            s_DataPack.AwayUniformSubColorId = AwayUniformSubColorId;
            save_data();
        }
        public static int LoadAwayUniformSubColorId()
        {
            load_data();
            return s_DataPack.AwayUniformSubColorId;
        }
        //--------------------------------------------------------------------------
        public static void SaveHomeUniformId( int HomeUniformId )
        {
            s_DataPack.HomeUniformId = HomeUniformId;
            save_data();
        }
        public static int LoadHomeUniformId()
        {
            load_data();
            return s_DataPack.HomeUniformId;
        }
        //--------------------------------------------------------------------------
        public static void SaveHomeSocksId( int HomeSocksId )
        {
            s_DataPack.HomeSocksId = HomeSocksId;
            save_data();
        }
        public static int LoadHomeSocksId()
        {
            load_data();
            return s_DataPack.HomeSocksId;
        }
        //--------------------------------------------------------------------------
        public static void SaveAwayUniformId( int AwayUniformId )
        {
            s_DataPack.AwayUniformId = AwayUniformId;
            save_data();
        }
        public static int LoadAwayUniformId()
        {
            load_data();
            return s_DataPack.AwayUniformId;
        }
        //--------------------------------------------------------------------------
        public static void SaveAwaySocksId( int AwaySocksId )
        {
            s_DataPack.AwaySocksId = AwaySocksId;
            save_data();
        }
        public static int LoadAwaySocksId()
        {
            load_data();
            return s_DataPack.AwaySocksId;
        }
        //--------------------------------------------------------------------------
        public static void SaveTeamEmblemId( int TeamEmblemId )
        {
            s_DataPack.TeamEmblemId = TeamEmblemId;
            save_data();
        }
        public static int LoadTeamEmblemId()
        {
            load_data();
            return s_DataPack.TeamEmblemId;
        }
        //--------------------------------------------------------------------------
        public static void SaveNationalFlagId( int NationalFlagId )
        {
            s_DataPack.NationalFlagId = NationalFlagId;
            save_data();
        }
        public static int LoadNationalFlagId()
        {
            load_data();
            // Returns 260 until another flag id has been saved.
            return s_DataPack.NationalFlagId;
        }
        //初回説明フラグの id から bit を計算して
        //配列に結果を返しつつ、サイズチェック
        private static bool calcFirstExplainIndexAndBit( uint explainId, out int index, out ulong bit )
        {
            //初期化
            index = 0;
            // Both outputs start at 0 and are only overwritten when every check passes.
            bit = 0UL;

            // Valid ids are 1 to 512. An id of 0 or any id above 512 is logged, and the method
            // returns false with index 0 and bit 0.
            if( (explainId < 1) || (512 < explainId) ) {
                Debug.LogErrorFormat( "範囲外(ID={0})の初回説明フラグを操作しようとしている", explainId );
                return false;
            }

            //配列サイズが足りなかったら確保しなおす
            if( s_DataPack.FirstExplainFlags == null ) {
                // A null array is recreated with 8 elements, with every flag off.
                s_DataPack.FirstExplainFlags = new ulong[8];
            } else if( s_DataPack.FirstExplainFlags.Length < 8 ) {
                // A shorter array is grown to 8 elements and keeps its existing words, so indexes
                // 0 to 7 are valid below.
                Array.Resize( ref s_DataPack.FirstExplainFlags, 8 );
            }

            // Ids are 1-based, so 1 is subtracted first. For example, id 130 gives i 129, element
            // 129 >> 6 = 2 and bit 1UL << (129 % 64) = 2. Id 1 maps to bit 0 of element 0, and id
            // 512 maps to bit 63 of element 7.
            int i  = (int)(explainId - 1);

            //値によって配列の index を決める
            //ulong は 64ビットなので、idを64で割った値
            //値 128 ならば、2*64 で index は 2 になる。
            int index_value = (int)((i) >> 6);

            //値によってどのビットを立てるか決める
            //64で剰余した値をもとに決める
            //値 130 ならば、130 % 64 は 2 になる。
            //2 ならば、2 ビットを立てたい。10進数だと 4
            //= 1<<i%64
            ulong bit_value = 1UL << ((i) % 64);

            //配列サイズチェック
            if( s_DataPack.FirstExplainFlags.Length <= index_value ) {
                Debug.LogErrorFormat( "初回説明フラグの配列サイズ({0})が不足している", s_DataPack.FirstExplainFlags.Length );
                return false;
            }

            index = index_value;
            bit = bit_value;

            return true;
        }
        //初回説明フラグの保存
        public static void SaveFirstExplainFlag( uint explainId, bool flag = true )
        {
            //先にindex と bitの計算
            int index;
            ulong bit;
            // An invalid id changes nothing and does not write the file.
            if( calcFirstExplainIndexAndBit( explainId, out index, out bit ) == false ) { return; }

            //初回フラグを保存 ビットを立てる場合
            if( flag == true ) {
                // OR sets only this id's bit.
                s_DataPack.FirstExplainFlags[index] = ((s_DataPack.FirstExplainFlags[index]) | (bit));
            }
            //反転したフラグを保存 ビットを落とす場合
            else {
                // AND with the inverted bit clears only this id and leaves the other 63 flags in
                // the element as they were.
                s_DataPack.FirstExplainFlags[index] = ((s_DataPack.FirstExplainFlags[index]) & (~bit));
            }

            save_data();
        }
        //初回説明フラグのロード
        public static bool LoadFirstExplainFlag( uint explainId )
        {
            // Loading comes first, so the array check and the bit test run against the pack read
            // from the file.
            load_data();

            //先にindex と bitの計算
            int index;
            ulong bit;
            if( calcFirstExplainIndexAndBit( explainId, out index, out bit ) == false ) {
                return false; //エラーになった場合は、false
            }

            //0 の場合は、falseを返すように処理を実装。
            return (((s_DataPack.FirstExplainFlags[index]) & (bit) ) != 0);
        }
        //初回説明フラグのリセット デバッグ用
        public static void ResetFirstExpainFlags()
        {
            // Only debug builds clear the flags; in other builds this call does nothing.
            if( Debug.isDebugBuild ) {
                //全部0にする
                for( int i = 0;i < s_DataPack.FirstExplainFlags.Length;++i ) {
                    s_DataPack.FirstExplainFlags[i] = (0UL);
                }

                save_data();
            }
        }

        public static string LoadOrCreateGuid()
        {
            load_data();

            if( string.IsNullOrEmpty(s_DataPack.Guid) == true ) {
                // A new id is 32 hex digits, the Guid text with its hyphens removed. It is kept in
                // the pack, so later calls return the same value, and it reaches the file with the
                // next save_data call.
                s_DataPack.Guid = System.Guid.NewGuid().ToString().Replace( "-", string.Empty );
            }

            return s_DataPack.Guid;
        }

        //--------------------------------------------------------------------------
        //情報欄表示が既読の情報を保存
        public static void SaveDispCoinStoreItemList( Dictionary<int, DateTime> DispCoinStoreItemList )
        {
            // Stored by reference, like the other dictionary and list savers.
            s_DataPack.DispCoinStoreItemList = DispCoinStoreItemList;
            save_data();
        }
        public static Dictionary<int, DateTime> LoadDispCoinStoreItemList()
        {
            load_data();
            // A null dictionary is swapped for an empty one, and the live dictionary is returned.
            if( s_DataPack.DispCoinStoreItemList == null ) { s_DataPack.DispCoinStoreItemList = new Dictionary<int, DateTime>(); }
            return s_DataPack.DispCoinStoreItemList;
        }

        public static void SaveDispPBStoreItem( DateTime dtDispPBStoreItem )
        {
            s_DataPack.LastDispPBStoreItem = dtDispPBStoreItem;
            save_data();
        }
        public static DateTime LoadDispPBStoreItem()
        {
            load_data();
            // Returns DateTime.MinValue until a date has been saved.
            return s_DataPack.LastDispPBStoreItem;
        }

        //--------------------------------------------------------------------------
        //トッププレイヤー登用のローカルワークデータ保存
        public static void SaveTmData( TMDataManager.LocalData data )
        {
            s_DataPack.TmData = data;
            save_data();
        }
        public static TMDataManager.LocalData LoadTmData()
        {
            load_data();
            // Returns the stored object itself. With no file, this is the new LocalData from the
            // pack's initializer.
            return s_DataPack.TmData;
        }

        //--------------------------------------------------------------------------
        //11人対戦のローカルワークデータ保存
        public static void SaveElevenMatchData( TBElevenMatch.LocalWorkData data )
        {
            s_DataPack.ElevenMatchData = data;
            save_data();
        }
        public static TBElevenMatch.LocalWorkData LoadElevenMatchData()
        {
            load_data();
            // Returns the stored object itself, so changes made to it are written by the next save
            // of any field.
            return s_DataPack.ElevenMatchData;
        }

        //--------------------------------------------------------------------------
        //対戦履歴のローカルワークデータ保存
        public static void SaveVsModeNowBonusChallengeDate( DateTime data )
        {
            s_DataPack.VsModeNowBonusChallengeDate = data;
            save_data();
        }
        public static DateTime LoadVsModeNowBonusChallengeDate()
        {
            load_data();
            return s_DataPack.VsModeNowBonusChallengeDate;
        }

        //--------------------------------------------------------------------------
        //情報一覧から表示した情報スケジュールIDの保存
        public static void SaveLastInfoListScheduleId( uint listScheduleId )
        {
            s_DataPack.LastInfoListScheduleId = listScheduleId;
            save_data();
        }
        public static uint LoadLastInfoListScheduleId()
        {
            load_data();
            return s_DataPack.LastInfoListScheduleId;
        }
        //--------------------------------------------------------------------------
        //情報詳細から表示した情報スケジュールIDの保存
        public static void SaveLastInfoDetailScheduleId( uint detailScheduleId )
        {
            s_DataPack.LastInfoDetailScheduleId = detailScheduleId;
            save_data();
        }
        public static uint LoadLastInfoDetailScheduleId()
        {
            load_data();
            return s_DataPack.LastInfoDetailScheduleId;
        }

        public static void SaveTutorialFlags( TutorialDataManager.TUTORIAL_FLAGS target, bool flag = true )
        {
            if( flag ) {
                // OR adds every bit in target. For example, flags A with target B become A|B.
                s_DataPack.TutorialFlags = s_DataPack.TutorialFlags | target;
            } else {
                // AND with ~target removes only target's bits. For example, A|B with target B
                // becomes A.
                s_DataPack.TutorialFlags = s_DataPack.TutorialFlags & ~target;
            }

            save_data();
        }
        public static bool LoadTutorialFlags( TutorialDataManager.TUTORIAL_FLAGS target )
        {
            load_data();

            // Returns true when any bit of target is set. A target that combines two flags
            // therefore reads true if either one is saved.
            return (s_DataPack.TutorialFlags & target) != 0;
        }
        public static void ResetTutorialFlags()
        {
            // Runs in debug builds only, as ResetFirstExpainFlags does.
            if( Debug.isDebugBuild ) {
                //全部0にする
                s_DataPack.TutorialFlags = TutorialDataManager.TUTORIAL_FLAGS.NONE;

                save_data();
            }
        }

        public static void SaveSRLocalData( Review.SRLocalData data )
        {
            s_DataPack.SRLocalData = data;
            save_data();
        }
        public static Review.SRLocalData LoadSRLocalData()
        {
            load_data();

            return s_DataPack.SRLocalData;
        }
        public static void SaveCardListSortFilterParam( SortFilterPopup.SortFilterParam data )
        {
            s_DataPack.CardListSortFilterParam = data;
            save_data();
        }
        public static SortFilterPopup.SortFilterParam LoadCardListSortFilterParam()
        {
            load_data();

            // For a null stored value, this returns a new default object that is not put into the
            // pack. Changes to it are lost unless it is passed to SaveCardListSortFilterParam.
            return s_DataPack.CardListSortFilterParam ?? new SortFilterPopup.SortFilterParam();
        }
        public static void SaveFormationSortFilterParam( FormationData.LocalSortFilterData data )
        {
            s_DataPack.FormationSortFilterParam = data;
            save_data();
        }
        public static FormationData.LocalSortFilterData LoadFormationSortFilterParam()
        {
            load_data();

            // Same null fallback as LoadCardListSortFilterParam; the new object is not stored.
            return s_DataPack.FormationSortFilterParam ?? new FormationData.LocalSortFilterData();
        }
        public static void SaveDirectorySortFilterParam( DTDataManager.LocalSortFilterData data )
        {
            s_DataPack.DirectorySortFilterParam = data;
            save_data();
        }
        public static DTDataManager.LocalSortFilterData LoadDirectorySortFilterParam()
        {
            load_data();

            // Same null fallback as LoadCardListSortFilterParam; the new object is not stored.
            return s_DataPack.DirectorySortFilterParam ?? new DTDataManager.LocalSortFilterData();
        }

        public static void SaveIsEnableAutoLoginPGS( bool isEnable )
        {
            s_DataPack.IsEnableAutoLoginPGS = isEnable;
            save_data();
        }
        public static bool LoadIsEnableAutoLoginPGS()
        {
            load_data();

            // Returns true until false is saved, from the field's initializer.
            return s_DataPack.IsEnableAutoLoginPGS;
        }
    }
}
