namespace match.ai
{
    /// <summary>アニメーションタイプ.</summary>
    internal enum AIAnimationType
    {
        /// <summary>
        /// Members use implicit values counting up from zero, so inserting one renumbers every
        /// later type that is looked up by index.
        /// </summary>
        BP_TUMBLE,                      // 攻撃側振り向きリアクション（デフォルト：よろけ）
        BP_YOROKE,                      // 攻撃側振り向きリアクション（よろけ）
        BP_TRAP,                        // 攻撃側振り向きリアクション（トラップ）
        DF_YOROKE,                      // DF側スティール（よろけ）
        DF_SLIDING,                     // DF側スライディング（デフォルト：うずくまり（スティール失敗））
        DF_SLIDING_STOP,                // DF側スライディング（うずくまり（スティール失敗））
        DF_SLIDING_DASH,                // DF側スライディング（ダッシュ復帰）
        DF_TRAPBLOCK,                   // DF側インターセプト
        SHORTPASS,                      // 短いパスを出す
        LONGPASS,                       // 長いパスを出す
        THROUGHPASS,                    // 次のノードへ流し込むようなパスを出す
        FEED,                           // その場でボールをちょこんと置いて逃げる
        CENTERING,                      // センタリング
        CLEAR,                          // クリア
        SHOOT,                          // シュート
        DIRECT_PASS,                    // ダイレクトショートパス/トラップしてショートパス/トラップしてロングパス/ダイレクトロングパス
        DIRECT_SHOOT,                   // ダイレクトシュート
        DIRECT_VOLLEY,                  // ダイレクトボレー
        DIRECT_HEADING,                 // ダイレクトヘディング
        /// <summary>
        /// The GK catching and punching members run in a fixed order of position and height, so
        /// insert only at the end of a group if lookups depend on that order.
        /// </summary>
        GK_CATCHING_CENTER_LOW,         // GKセービング(低い位置に正面。胸元、へ、股間周辺に着弾)
        GK_CATCHING_CENTER_HIGH,        // GKセービング(高い位置に正面。おなか、胸、顔に着弾)
        GK_CATCHING_SIDE_NEAR_LOW,      // GKセービング(近い横辺りを擦り抜けるように通る)
        GK_CATCHING_SIDE_NEAR_HIGH,     // GKセービング(近い横辺りを擦り抜けるように通る)
        GK_CATCHING_SIDE_FAR_LOW,       // GKセービング(遠い横辺りを擦り抜けるように通る）
        GK_CATCHING_SIDE_FAR_HIGH,      // GKセービング(遠い横辺りを擦り抜けるように通る）
        GK_CATCHING_FRONT_LOW,          // GKセービング(至近距離。低い位置にあり前進しているボール）
        GK_CATCHING_FRONT_HIGH,         // GKセービング(至近距離。高い位置にあり前進しているボール)
        GK_PUNCHING_NEAR_LOW,           // GKパンチング(手前側に立っていて、近い低いシュートをこぶしでパンチング）
        GK_PUNCHING_NEAR_MIDDLE,        // GKパンチング(手前側に立っていて、近い中くらいの位置へのシュートをこぶしでパンチング）
        GK_PUNCHING_NEAR_HIGH,          // GKパンチング(手前側に立っていて、高い位置へのシュートをこぶしでパンチング）
        GK_PUNCHING_MIDDLE_LOW,         // GKパンチング(中間に立っていて、近い低いシュートをこぶしでパンチング）
        GK_PUNCHING_MIDDLE_MIDDLE,      // GKパンチング(中間に立っていて、近い中くらいの位置へのシュートをこぶしでパンチング）
        GK_PUNCHING_MIDDLE_HIGH,        // GKパンチング(中間に立っていて、高い位置へのシュートをこぶしでパンチング）
        GK_PUNCHING_FAR_LOW,            // GKパンチング(遠くに立っていて、近い低いシュートをこぶしでパンチング）
        GK_PUNCHING_FAR_MIDDLE,         // GKパンチング(遠くに立っていて、近い中くらいの位置へのシュートをこぶしでパンチング）
        GK_PUNCHING_FAR_HIGH,           // GKパンチング(遠くに立っていて、高い位置へのシュートをこぶしでパンチング）
        GK_THROW,                       // GKスローイング
        GK_PUNTKICK,                    // GKキック
        RESTART_KICKOFF,                // キックオフ
        RESTART_GOALKICK,               // ゴールキック
        RESTART_CORNERKICK,             // コーナーキック (センタリング)
        RESTART_FREEKICK,               // フリーキック
        RESTART_PENALTYKICK,            // ペナルティキック
        RESTART_THROWIN_NEAR,           // スローイン (近い)
        RESTART_THROWIN_MID,            // スローイン (中)  
        RESTART_THROWIN_FAR,            // スローイン (遠い)
        RESTART_WALLJUMP_OF,            // 壁を作る (オフェンス側)  
        RESTART_WALLJUMP_DF,            // 壁を作る (ディフェンス側)
        SPSKILL_DRIBBLE_DOUBLETOUCH,    // ドリブルスキル（DTワンツー）
        SPSKILL_DRIBBLE_SCISSORS,       // ドリブルスキル (シザース）
        SPSKILL_DRIBBLE_ROULETTE,       // ドリブルスキル (ルーレット）
        SPSKILL_SHOOT_OVERHEAD,         // シュートスキル (オーバーヘッド）
        SPSKILL_SHOOT_VOLLEY,           // シュートスキル (ボレー）
        SPSKILL_SHOOT_LOOP,             // シュートスキル (ループ）
        SPSKILL_SHOOT_SLIDNG,           // シュートスキル (スライディングシュート）
    }
}
