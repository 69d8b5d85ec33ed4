/*
 * One floating point label. The panel sets Point, DeltaPoint, MaxTime, Anchor and FreeList and
 * then calls Start. LateUpdate keeps the label over the anchor's screen position and counts up
 * from the start value to Point at DeltaPoint per second. When OnFinished is called or the object
 * is disabled, onFinished deactivates the label, returns it to FreeList and deletes its effect.
 */
namespace match.panel
{
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.UI;

    using match.effect;
    using match.sound;

    class MatchPanelExcitementPointPointComponent : MonoBehaviour
    {
        public Transform Anchor { private get; set; }

        public Vector3 Offset;

        public Text PointText;

        public List<MatchPanelExcitementPointPointComponent> FreeList { get; set; }

		// 加算対象のポイント
        public int Point { get; set; }
        
        // ポイントの加算量
        public int DeltaPoint { get; set; }
        
        // ポイントが増加する最大時間
        public float MaxTime { get; set; }

        // スタート時間
        float m_startTime;
        
        // 開始ポイント
        int m_startPoint;
        
        // 現在のポイント
        int m_currentPoint;
        
        // 破棄されたかどうか
        bool m_enable;
        
        // エフェクト
        GameObject m_effect;

        #region MonoBehaviour

        public void Start()
        {
            m_startTime = MatchTime.time;
            
            // The start value is set back far enough that counting up at DeltaPoint per second
            // takes MaxTime. For example, Point 300, DeltaPoint 100 and MaxTime 2 start at 100 and
            // reach 300 after 2 seconds. Point 150 with the same settings clamps to 0.
            m_startPoint = Point - (int)(DeltaPoint * MaxTime);
            if ( m_startPoint < 0) {
                m_startPoint = 0;
            }
            
            m_currentPoint = m_startPoint;
            setPointText( m_startPoint);

	        MatchSoundMan.PlaySE( "se_sm_ex_point_01", false);
	        m_enable = true;
        }

        void LateUpdate()
        {
            if ( Anchor == null) {
                return;
            }

            // ポイント位置の更新

            Vector3 anchorPos = Anchor.position;
            anchorPos += Offset;
            
            var uiPos = MatchPanelMan.WorldToUIScreenPoint( anchorPos);

            // カメラ前方になったか
            if ( uiPos.z <= 0) {
                PointText.enabled = false;
            }
            else {
                transform.position = uiPos;
                PointText.enabled = true;
            }

            // ポイントの加速
            
            float deltaTime = MatchTime.time - m_startTime;
            // For example, a start of 100, DeltaPoint 100 and 1.5 seconds elapsed give 250,
            // clamped to Point.
            int tempPoint = m_startPoint + (int)(DeltaPoint * deltaTime);
            if ( tempPoint > Point) {
                tempPoint = Point;
            }
            
            // The text is rewritten only when the value changes.
            if ( m_currentPoint != tempPoint) {
                m_currentPoint = tempPoint;
                setPointText( tempPoint);
            }
        }

        void setPointText( int point)
        {
            var pointText = PointText;
            pointText.text = point.ToString();
        }

        void OnDisable()
        {
            onFinished( false);
        }

        #endregion
        

        #region MatchPanelExcitemenetPointPlayerObjectDelegate

        /// <summary>
        /// アニメーションが終了したとき
        /// </summary>
        public void OnFinished()
        {
            onFinished( true);
        }

        void onFinished( bool cacheEffect)
        {
            if ( this == null) {
                return;
            }

            // m_enable is cleared before SetActive(false). The OnDisable that SetActive triggers
            // then re-enters here and returns, so the label is added to FreeList only once.
            if ( !m_enable) {
                return;
            }
            
	        m_enable = false;
            gameObject.SetActive( false);
            FreeList.Add( this);
            // cacheEffect is true for a normal finish through OnFinished and false when the label
            // was disabled some other way.
            MatchEffectMan.DeleteObject( m_effect, cacheEffect);
            m_effect = null;
        }

        #endregion
        
        public void SetEffect( GameObject obj)
        {
            m_effect = obj;
            // The effect is parented to the anchor with its local transform kept, so it follows
            // the player. Anchor must be set before this call.
            obj.transform.SetParent( Anchor, false);
        }
    }
}
