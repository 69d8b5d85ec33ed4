/*
 * Drives the team excitement-point gauge. Start caches the full gauge size and computes the fill
 * speed. It also places one marker per norma threshold along the gauge and subscribes to point
 * events. onExcitementPointGet adds own-side points to a target total. Update then moves the
 * displayed value toward that total, resizes the upper gauge, fires the max trigger and achieves
 * norma markers in ascending order as the value passes them. While counting, ChangingPointText
 * replaces PointText. The swap back waits until the target is reached and the minimum display time
 * has passed.
 */
namespace match.panel
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using CSDEF = global::CSDEF;

    class MatchPanelExcitementPointGageComponent : MatchPanelExcitementPointBarComponentBase
    {
        /// <summary>
        /// Prefab instantiated once per norma threshold under NormaGage.
        /// </summary>
        public GameObject Norma;

        public RectTransform UpperGage;

        public Text PointText;

        public Text ChangingPointText;

        public Text MaxPointText;

        public RectTransform NormaGage;

        public MatchPanelExcitementPointPlayerPointConfig PlayerPoint;

        /// <summary>
        /// Divides the maximum point to give points per second. Zero or less makes the speed equal
        /// to the maximum, so a full gauge fills in about one second. For example, a max of 1000
        /// with 4 gives 250 points per second.
        /// </summary>
        public float DeltaPointSpeed;

        // 新しいポイントが加算された時の表示  =====================================

        // 加算されたポイントを表示する最低時間
        public float MinChangingPointDisplayTime;

        // -------------------------------------------------------------------------

        List<NormaItem> m_normas;
        /// <summary>
        /// Passed to each norma marker's Achieve call.
        /// </summary>
        bool m_effectEnable;
        Animator m_animator;
        KeepAliveAnimator m_keepAliveAnimator;
        /// <summary>
        /// The value shown so far; it starts at -1 so the first Update differs from the target of 0
        /// and draws the gauge once.
        /// </summary>
        int m_currentPoint;
        /// <summary>
        /// Target total for own-side points; Update moves m_currentPoint toward it.
        /// </summary>
        int m_excitementPoint;
        /// <summary>
        /// Points per second, derived in Start.
        /// </summary>
        float m_deltaPointSpeed;
        /// <summary>
        /// Each own-side gain pushes this deadline to the current time plus
        /// MinChangingPointDisplayTime.
        /// </summary>
        float m_chaningPointEndTime; // 加算されたポイントの表示が終わる絶対時間
        /// <summary>
        /// Full gauge size captured in Start; Update scales only its x by the fill ratio.
        /// </summary>
        Vector2 m_gageSizeDelta;

        /// <summary>
        /// One marker per threshold; entries are removed from m_normas as they are achieved, so
        /// index 0 is always the next one.
        /// </summary>
        class NormaItem
        {
            public GameObject Object;
            public int Point;
            public MatchPanelExcitementPointNormaComponent Component;
        }
        
        void OnDestroy()
        {
            var matchEventMan = MatchEventMan.GetInstance();
            if ( matchEventMan != null) {
                matchEventMan.OnExcitementPointGet -= onExcitementPointGet;
                matchEventMan.OnExcitementPointEffectEnableChanged -= onExcitementPointEffectEnableChanged;
            }
        }

        void Start()
        {
            m_animator = GetComponent<Animator>();
            m_keepAliveAnimator = new KeepAliveAnimator();
            m_keepAliveAnimator.Start( gameObject);
            
            m_effectEnable = true;
            m_keepAliveAnimator = new KeepAliveAnimator();
            m_keepAliveAnimator.Start( gameObject);
            // Read before any resizing so it holds the full width.
            m_gageSizeDelta = UpperGage.sizeDelta;

            var maxExcitementPoint = MatchCommon.Common.Data.MaxExcitementPoint;
            MaxPointText.text = maxExcitementPoint.ToString();
            // Guards the division below against zero or a negative divisor.
            if ( DeltaPointSpeed <= 0) {
                m_deltaPointSpeed = maxExcitementPoint;
            } else {
                m_deltaPointSpeed = maxExcitementPoint / DeltaPointSpeed;
            }
            
            PointText.enabled = true;
            ChangingPointText.enabled = false;
            
            var matchEventMan = MatchEventMan.GetInstance(); // NOTE:先にリスナを登録する為にローカルに定義した
            matchEventMan.OnExcitementPointGet += onExcitementPointGet;
            matchEventMan.OnExcitementPointEffectEnableChanged += onExcitementPointEffectEnableChanged;
            
            // エキサイトメントポイントノルマを生成する
            if ( MatchCommon.Common.Data.ExcitementPointNorma.Length > 0) {
                int maxPoint = MatchCommon.Common.Data.MaxExcitementPoint;
                var gageRect = UpperGage.rect;
                float gageMinX = gageRect.xMin;
                float gageY = 0;
                float gageWidth = gageRect.width;
                m_normas = new List<NormaItem>();
                int prevPoint = -1;
                foreach ( var norma in MatchCommon.Common.Data.ExcitementPointNorma) {
                    // Thresholds must be non-decreasing; the first lower value stops creation of
                    // that marker and all that follow it.
                    if ( norma.Point < prevPoint) { // NOTE:正しい設定で出力された前提にしとこう
                        break;
                    }
                    
                    prevPoint = norma.Point;
                    
                    var normaObject = Object.Instantiate( Norma);
                    normaObject.transform.SetParent( NormaGage, false);
                    // For example, with xMin -200 and width 400, a threshold of 250 out of 1000 is
                    // placed at x = -100.
                    normaObject.transform.localPosition = new Vector3(
                        gageMinX + gageWidth * (norma.Point / (float)maxPoint),
                        gageY);
                    var normaComponent = normaObject.GetComponent<MatchPanelExcitementPointNormaComponent>();
                    normaComponent.SetNormaPoint( norma);
                    normaComponent.SetNormaPointVisible( false);
                    m_normas.Add( new NormaItem() { Point = norma.Point, Object = normaObject, Component = normaComponent });
                }
                if ( m_normas.Count > 0) {
                    // Only the next unachieved marker shows its number.
                    m_normas[ 0].Component.SetNormaPointVisible( true);
                }
            }
            
            m_excitementPoint = 0;
            // With a target of 0, the first Update steps to 0, shows "0" in ChangingPointText and
            // sets the gauge to zero width. The next frame swaps back to PointText because the end
            // time is still 0.
            m_currentPoint = -1;
        }

        void Update()
        {
            int currentPoint = m_currentPoint;
            if ( currentPoint == m_excitementPoint) {
                // The text swap needs both the target reached and the minimum display time
                // elapsed.
                if ( ChangingPointText.enabled && m_chaningPointEndTime <= MatchTime.time) {
                    PointText.text = currentPoint.ToString();
                    PointText.enabled = true;
                    ChangingPointText.enabled = false;
                }
	            return;
	        }

	        float deltaTime = MatchTime.deltaTime;
	        float deltaPoint = m_deltaPointSpeed * deltaTime;
	        // At least 1 point per frame keeps the gauge moving at low speeds or short frames. For
	        // example, 250 points per second over 0.002 seconds gives 0.5, which is raised to 1.
	        if ( deltaPoint < 1) {
		        deltaPoint = 1;
	        }

        	// The step is truncated to an int and then clamped so the value never passes the
        	// target.
        	m_currentPoint += (int)deltaPoint;
	        if ( m_currentPoint > m_excitementPoint) {
		        m_currentPoint = m_excitementPoint;
	        }

	        int displayedPoint = m_currentPoint;
	        ChangingPointText.text = displayedPoint.ToString();
	        PointText.enabled = false;
	        ChangingPointText.enabled = true;

	        int maxPoint = MatchCommon.Common.Data.MaxExcitementPoint;
	        // Guards the ratio below against division by zero.
	        if ( maxPoint <= 0) {
		        maxPoint = 1;
	        }
	        if ( displayedPoint >= maxPoint) {
		        MaxPointText.enabled = false;
		        displayedPoint = maxPoint;
		        // currentPoint still holds the value from before this frame's step, so the max
		        // trigger fires only on the frame the value reaches the maximum.
		        if ( currentPoint < maxPoint) {
			        m_animator.SetTrigger( _GageMax);
		        }
	        }
	        Vector2 rateVec = m_gageSizeDelta;
	        // For example, a full width of 300 with 250 of 1000 shown gives a width of 75.
	        rateVec.x = rateVec.x * (float)displayedPoint / maxPoint;
	        UpperGage.sizeDelta = rateVec;
	        if ( m_normas != null && m_normas.Count > 0) {
		        // A large step can pass several thresholds, and each is achieved in the same frame
		        // in ascending order.
		        while ( m_normas.Count > 0) {
			        var norma = m_normas[ 0];
			        if ( norma.Point > displayedPoint) {
				        break;
			        }
			        norma.Component.Achieve( m_effectEnable);
			        norma.Component.SetNormaPointVisible( false);
			        m_normas.RemoveAt( 0);
			        if ( m_normas.Count > 0) {
				        m_normas[ 0].Component.SetNormaPointVisible( true);
			        }
			        // MaxPointText is hidden once a single marker remains.
			        if ( m_normas.Count == 1) {
				        MaxPointText.enabled = false;
			        }
		        }
	        }
        }

        void onExcitementPointGet( PlayerID playerId, int point, int includedAdditionalPercent, CSDEF.MATCH.EP_KIND kind)
        {
            if ( this == null) {
                return;
            }
            
            if ( playerId.Side == TeamTargetEx.GetSide( match.defines.TeamTarget.Our)) {
                // Opponent points are ignored. Every own-side gain extends the text-swap deadline
                // from the current time.
                m_excitementPoint += point;
                m_chaningPointEndTime = MatchTime.time + MinChangingPointDisplayTime;
            }
        }

        void onExcitementPointEffectEnableChanged( bool enable)
        {
            if ( this == null) {
                return;
            }
            
            m_effectEnable = enable;
        }

        void OnDisable()
        {
            // Unity calls OnEnable before Start, when no KeepAliveAnimator exists yet; these
            // checks skip that case.
            if ( m_keepAliveAnimator == null) {
                return;
            }
            m_keepAliveAnimator.OnBeforeDisable();
        }

        void OnEnable()
        {
            if ( m_keepAliveAnimator == null) {
                return;
            }
            m_keepAliveAnimator.OnEnable();
        }

        static readonly int _GageMax = Animator.StringToHash("GageMax");
    }
}
