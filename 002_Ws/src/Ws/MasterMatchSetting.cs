//////////////////////////////////////////////////////////////////
// マスタ「試合設定」.
//////////////////////////////////////////////////////////////////
namespace Ws {
    //////////////////////////////////////////////////////////////////

    /// <summary>
    /// クラス定義
    /// </summary>
    //////////////////////////////////////////////////////////////////
    [System.Serializable]
    public class MasterMatchSetting : MasterBase
    {
        /// <summary>
        /// Every getter in this class passes MsName as the table name and the inherited idKey as
        /// the row key, so the string set here must match the table name in the loaded master data;
        /// changing it redirects all reads below.
        /// </summary>
        public MasterMatchSetting(){
            // マスター名を設定
            MsName = "MasterMatchSetting";
        }

        // PK戦有無
        public bool PkMatchOn {
            // Each getter queries MasterData.Manager.Data on each access and keeps nothing, so the
            // value reflects whatever the shared data holds at the moment of the call. The column
            // name string is the real link to the data: renaming the property is harmless, but
            // changing "pk_match_on" breaks the lookup.
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "pk_match_on", false); }
        }

        // カード有無
        public bool RedYellowCardOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "red_yellow_card_on", false); }
        }

        // 負傷有無
        public bool InjuryOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "injury_on", false); }
        }

        // 選手交代:有無
        public bool MemberChangeOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "member_change_on", false); }
        }

        // Demo有無
        public bool DemoOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "demo_on", false); }
        }

        // Demoスキップあり
        public bool DemoSkipOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "demo_skip_on", false); }
        }

        // Playback倍速:low設定
        public uint PlayBackSpeedMin {
            // The low and standard playback speeds come from two separate columns with 0 passed as
            // the fallback argument; nothing here checks that the low value is below the standard
            // one.
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "play_back_speed_min", 0); }
        }

        // Playback倍速:標準速度設定
        public uint PlayBackSpeed {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "play_back_speed", 0); }
        }

        // EPゲージ複数適用有無
        public bool MultiEpGaugeOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "multi_ep_gauge_on", false); }
        }

        // 自チームのEP表示
        public bool EpOurOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "ep_our_on", false); }
        }

        // 他チームのEP表示
        public bool EpTheirOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "ep_their_on", false); }
        }

        // EP Ranking LOAD 有無
        public bool EpRankingOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "ep_ranking_on", false); }
        }

        // EP VS LOAD 有無
        public bool EpVsOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "ep_vs_on", false); }
        }

        // MyPlayerMarkeの表示有無
        public bool MyPlayerMarkerOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "my_player_marker_on", false); }
        }

        // スタンプ送信有無
        public bool StampSenderOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "stamp_sender_on", false); }
        }

        // スタンプ用パネル配置有無
        public bool StampPanelOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "stamp_panel_on", false); }
        }

        // スタンプ役割有無
        public bool StampRoleOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "stamp_role_on", false); }
        }

        // 速度制御有無
        public bool SpeedCtrlOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "speed_ctrl_on", false); }
        }

        // ラベル種別
        public CSDEF.MATCH3D.PLAYER_LABEL_TYPE LabelType {
            // Unlike the bool, uint, int and string reads, GetEnum is called with no fallback
            // argument, so what a missing or unmatched label_type yields is decided inside
            // GetEnum.
            get { return MasterData.Manager.Data.GetEnum<CSDEF.MATCH3D.PLAYER_LABEL_TYPE>(MsName, idKey, "label_type"); }
        }

        // 自チームのラベル種別
        public CSDEF.MATCH3D.PLAYER_LABEL_TYPE MyLabelType {
            // Read from its own column, independent of label_type; the two are not compared or
            // combined here.
            get { return MasterData.Manager.Data.GetEnum<CSDEF.MATCH3D.PLAYER_LABEL_TYPE>(MsName, idKey, "my_label_type"); }
        }

        // カメラ切り替え有無
        public bool SwitchCamera {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "switch_camera", false); }
        }

        // ビルボード
        public string Billboard {
            // Passed string.Empty as the fallback argument, unlike the enum reads, which have
            // none.
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "billboard", string.Empty); }
        }

        // 時間帯
        public CSDEF.MATCH3D.PERIOD_OF_TIME PeriodOfTime {
            // Same GetEnum pattern as LabelType, with no fallback argument given.
            get { return MasterData.Manager.Data.GetEnum<CSDEF.MATCH3D.PERIOD_OF_TIME>(MsName, idKey, "period_of_time"); }
        }

        // 途中再開有無
        public bool ResumeOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "resume_on", false); }
        }

        // 再起動時の試合強制終了有無
        public bool ForceEndMatchOnRebootOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "force_end_match_on_reboot_on", false); }
        }

        // プレイヤーカーソルの表示非表示で使用.
        public bool PlayerCursorOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "player_cursor_on", false); }
        }

        // 試合開始同期有無
        public bool MatchStartSyncOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "match_start_sync_on", false); }
        }

        // BGM
        public string Bgm {
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "bgm", string.Empty); }
        }

        // 観戦モード有無
        public bool WatchModeOn {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "watch_mode_on", false); }
        }

        // 実況の傾向
        public int AnnouncerTendency {
            // Signed int, while most numeric columns in this class are uint, so a negative value
            // in the data passes through unchanged.
            get { return MasterData.Manager.Data.GetInt(MsName, idKey, "announcer_tendency", 0); }
        }

        // ピッチマテリアル
        public string PitchMaterial {
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "pitch_material", string.Empty); }
        }

        // シーンシーケンスID
        public int SceneSeqId {
            // Also a signed int with 0 as the fallback argument.
            get { return MasterData.Manager.Data.GetInt(MsName, idKey, "scene_seq_id", 0); }
        }

        // 疑似乱数シード値
        public uint Seed {
            // Returned exactly as stored; nothing here derives or mixes the value before the
            // caller uses it.
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "seed", 0); }
        }

        // AIバージョン選択値
        public uint AiVersion {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "ai_version", 0); }
        }

        // 戻るキー許可
        public bool AllowBackKey {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "allow_back_key", false); }
        }

        // ボールマスタID
        public int BallId {
            // BallId is an int while HomeNpcId and AwayNpcId are uint, so comparing these ids with
            // one another needs a cast.
            get { return MasterData.Manager.Data.GetInt(MsName, idKey, "ball_id", 0); }
        }
        // ホーム側のNPCID
        public uint HomeNpcId {
            // Only the number is returned; nothing here checks that a MasterNpc row with this id
            // exists.
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "home_npc_id", 0); }
        }
        // アウェイ側のNPCID
        public uint AwayNpcId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "away_npc_id", 0); }
        }
    }
}
