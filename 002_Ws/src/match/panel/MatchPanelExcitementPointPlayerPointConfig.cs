/*
 * Editor-creatable asset with the settings for per-player point labels. It holds a label prefab
 * for each side, weak effect prefabs used for points up to 499, and count-up settings.
 * ExcitementPointPlayerPointPanel copies the count-up values onto each label component.
 */
namespace match.panel
{
    using UnityEngine;

    [CreateAssetMenu(
        fileName = "new - PlayerExcitementPointConfig",
        menuName = "Wscs/Match/パネルの設定/選手エキサイトメントポイント")]
    class MatchPanelExcitementPointPlayerPointConfig : MatchPanelConfig
    {
        // -------------------------------------------------------------------------
        
        // 自チームが獲得したとき
        public GameObject OurPoint;
        
        // 敵チームが獲得したとき
        public GameObject TheirPoint;

        // 自チームエフェクト(弱)
        public GameObject OurPointEffect1;
        
        // 敵チームエフェクト(弱)
        public GameObject TheirPointEffect1;
        
        // -------------------------------------------------------------------------
        
        // ポイントが増加する最大時間
        public float MaxIncrementTime;
        
        // ポイント変動開始時振れ幅(1-499)
        public int DeltaPoint1;
        
        // ポイント変動開始時振れ幅(500-)
        public int DeltaPoint2;
        
        // -------------------------------------------------------------------------
        
        // エキサイトメントポイントの加算遅延時間。
        // スキルの効果遅延時間に加算するのでスキルでは設定不要。
        // フリック、アタッチャン用に設定。
        public float AdditionalExcitementPointDelay;
    }
}
