/*
 * Shows floating excitement-point labels over players when they earn points. The constructor
 * subscribes handlers for point gain, for the effect on/off switch and for skill invocation.
 * onSkillInvoked records whether the latest skill had effective senses, which showPlayerPoint uses
 * to drop SKILL-kind points. Label objects are pooled per team side: a label returns itself to its
 * side's free list when it finishes or is disabled. New labels are created only until
 * MaxPointObjCount exist for that side. Dispose destroys the pooled objects and unsubscribes the
 * handlers.
 */
namespace match.panel
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using UnityEngine;

    using CSDEF = global::CSDEF;
    using match.defines;

    /// <summary>
    /// キャラクターについたエキサイトメントポイント・パネル
    /// </summary>
    class ExcitementPointPlayerPointPanel : IPanel
    {
        MatchPanelExcitementPointPlayerPointConfig m_config;
        
        /// <summary>
        /// A point up to and including this value uses DeltaPoint1, the GetPoint1 trigger and the
        /// weak effect prefab. A point of 500 or more uses DeltaPoint2 and GetPoint2 and gets no
        /// effect.
        /// </summary>
        const int Size1PointMax = 499;
        /// <summary>
        /// Cap per side on instantiated labels, counting both active and pooled ones; once it is
        /// reached and the free list is empty, the point is not shown.
        /// </summary>
        const int MaxPointObjCount = 15;
        
        // 使いまわし用リスト。Dispose時、生成したオブジェクトを破棄する為に必要
        List<MatchPanelExcitementPointPointComponent>[] m_freeList;

        /// <summary>
        /// Indexed by side like m_freeList; the counts only ever grow.
        /// </summary>
        int[] m_createdPointObjCount;

        // 敵チームのポイントも表示するかどうか
        bool m_showTheirTeamExcitementPoint;
        
        // 直近スキルに有効センスが含まれるかどうか。EP加算数に含まれる場合trueになる
        bool m_isLastSkillHasEffectiveSenses;
        
        // 自動エフェクト再生できるかどうか
        bool m_effectEnable = true;

        public ExcitementPointPlayerPointPanel( MatchPanelExcitementPointPlayerPointConfig config)
        {
            m_config = Object.Instantiate( config);
            var playback = MatchCommon.Common.MatchConfig.PlaybackConfig;
            // Opponent labels are shown only when both playback settings read true; otherwise only
            // own-side points appear.
            if ( playback.GetBool( true, "match/panel/ExcitementPointOur/enable") &&
                 playback.GetBool( true, "match/panel/ExcitementPointTheir/enable")) {
                m_showTheirTeamExcitementPoint = true;
            }
            // One list per side, indexed by (int)playerId.Side, so side values must be 0 or 1.
            m_freeList = new List<MatchPanelExcitementPointPointComponent>[ 2];
            for ( int i=0; i<m_freeList.Length; ++i) {
                m_freeList[ i] = new List<MatchPanelExcitementPointPointComponent>();
            }
            m_createdPointObjCount = new int[ 2];
            
            var matchEventMan = MatchEventMan.GetInstance(); // NOTE:先にリスナを登録する為にローカルに定義した
            matchEventMan.OnExcitementPointGet += onExcitementPointGet;
            matchEventMan.OnExcitementPointEffectEnableChanged += onExcitementPointEffectEnableChanged;
            matchEventMan.OnSkillInvoked += onSkillInvoked;
            Enable = true;
        }
        
        public void Dispose()
        {
            Util.Dispose( ref m_config);
            
            if ( m_freeList != null) {
                foreach ( var frees in m_freeList) { 
                    foreach ( var free in frees.ToArray()) { // NOTE: 通常起きないが、OnEnable呼ばれずDisableされた場合、free内にある可能性があり、削除漏れ防止の為toArrayで回す
                        if ( free == null) {
                            continue;
                        }
                        // Only labels waiting in a free list are destroyed here; labels still
                        // active are not in these lists and this loop does not touch them.
                        Object.Destroy( free.gameObject);
                    }
                }
                m_freeList = null;
            }
            
            var matchEventMan = MatchEventMan.GetInstance();
            if ( matchEventMan != null) {
                matchEventMan.OnExcitementPointGet -= onExcitementPointGet;
                matchEventMan.OnExcitementPointEffectEnableChanged -= onExcitementPointEffectEnableChanged;
                matchEventMan.OnSkillInvoked -= onSkillInvoked;
            }
        }

        public bool Enable { get; set; }
        
        public void OnBeforeDisable()
        {
        }
        
        public void UpdateDelta(float deltaTime) 
        {
        }

        void onExcitementPointEffectEnableChanged( bool enable)
        {
            if ( this == null) {
                return;
            }
            
            m_effectEnable = enable;
        }

        void onExcitementPointGet( PlayerID playerId, int point, int includedAdditionalPercent, CSDEF.MATCH.EP_KIND kind)
        {
            if ( this == null) {
                return;
            }
	        if ( m_effectEnable) {
		        // With effects disabled, nothing is shown for either side. Own-side points always
		        // pass the side check, and opponent points pass only when
		        // m_showTheirTeamExcitementPoint is set.
		        if ( m_showTheirTeamExcitementPoint || playerId.Side == TeamTargetEx.GetSide( match.defines.TeamTarget.Our)) {
			        showPlayerPoint( playerId, point, kind);
		        }
	        }
        }

        void onSkillInvoked( PlayerID playerId, SkillID skillId, List<SenseID> effectiveSenses)
        {
            if ( this == null) {
                return;
            }
	        
	        // The flag reflects only the most recent skill invocation, whichever player or side
	        // invoked it.
	        if ( effectiveSenses.Count > 0) {
		        m_isLastSkillHasEffectiveSenses = true;
	        }
	        else {
		        m_isLastSkillHasEffectiveSenses = false;
	        }
        }
        
        void showPlayerPoint( PlayerID playerId, int point, CSDEF.MATCH.EP_KIND kind)
        {
            // スキル時、スキル効果を受けた場合、EPの表示を抑制する
            if ( kind == CSDEF.MATCH.EP_KIND.SKILL && m_isLastSkillHasEffectiveSenses) {
                return;
            }
            
            // NOTE:GetComponentぐらいじゃ重くはならないだろう

            var anchor = MatchCommon.Common.Stats.FindNamedObject( Util.PlayerName( playerId));
            // If no scene object carries the player's name, the point is dropped before any pooled
            // label is taken.
            if ( anchor == null) {
                return;
            }

            int deltaPoint;
            int animatorParam;
            // For example, a point of 499 takes the small settings, and 500 takes DeltaPoint2 and
            // GetPoint2.
            if ( point <= Size1PointMax) {
                deltaPoint = m_config.DeltaPoint1;
                animatorParam = _GetPoint1;
            }
            else {
                deltaPoint = m_config.DeltaPoint2;
                animatorParam = _GetPoint2;
            }

            GameObject prefab;
            GameObject effectPrefab = null;
            // The prefab matters only when a new label is instantiated. A reused label keeps the
            // prefab it was made from, which matches because the pools are kept per side.
            if ( playerId.Side == TeamTargetEx.GetSide( match.defines.TeamTarget.Our)) {
                prefab = m_config.OurPoint;
                if ( point <= Size1PointMax) {
                    effectPrefab = m_config.OurPointEffect1;
                }
            }
            else {
                prefab = m_config.TheirPoint;
                if ( point <= Size1PointMax) {
                    effectPrefab = m_config.TheirPointEffect1;
                }
            }

            GameObject obj;
            Animator animator;
            MatchPanelExcitementPointPointComponent component;

            // 使いまわしあるか
            var freeList = m_freeList[ (int)playerId.Side];
            if ( freeList.Count > 0) {
                // Takes the most recently returned label from the end of the list.
                component = freeList[ freeList.Count - 1];
                freeList.RemoveAt( freeList.Count - 1);
                
                obj = component.gameObject;
                animator = obj.GetComponentInChildren<Animator>();
                
                // 以下Resetメソッドが適用されていないので代わりにReset
                obj.transform.position = Vector3.zero;
                obj.transform.SetAsLastSibling();

                obj.SetActive( true);
                animator.enabled = true; // Disableされてたら、インスタントトリガーが解除されているのでユニークな現在テートへ移動しとく
                animator.Play( "nop");
            }
            else {
                // For example, with 15 labels already created for this side and none free, the
                // sixteenth simultaneous point is skipped.
                if ( m_createdPointObjCount[ (int)playerId.Side] >= MaxPointObjCount) {
                    return;
                }
                ++m_createdPointObjCount[ (int)playerId.Side];
  
                obj = Object.Instantiate( prefab);
                component = obj.GetComponent<MatchPanelExcitementPointPointComponent>();
                animator = obj.GetComponentInChildren<Animator>();
                if ( component == null || animator == null) {
                    Object.Destroy( obj);
                    return;
                }
                // Handing the component its side's list lets it add itself back when it finishes.
                component.FreeList = freeList;
                
                // Registered with no owning panel, so the label object is not tied to this panel.
                MatchPanelMan.AddUI( PanelLayer.ExcitementPointPlayerLabel, null, obj);
            }
            
            // 表示パラメータ
            var bv = MatchPanelMan.ValueBinder;
            // Clearing the binder first keeps values from an earlier target from being bound onto
            // this label.
            bv.ResetAllTarget();
            bv.SetTargetExcitementPoint( point);
            bv.BindValue( obj);

            // コンポーネントパラメータ
            component.Point = point;
            component.DeltaPoint = deltaPoint;
            component.MaxTime = m_config.MaxIncrementTime;
            component.Anchor = anchor.transform;
            animator.SetTrigger( animatorParam);
            component.Start(); // アニメーションイベントの配置が難しい為ここで
            
            // Only points up to Size1PointMax have an effect prefab. The component parents the
            // effect to the anchor and deletes it when the label finishes.
            if ( effectPrefab != null) {
                var effect = match.effect.MatchEffectMan.CreateObject( effectPrefab);
                component.SetEffect( effect);
            }
        }

        [Conditional( "MATCH_ENABLE_LOG")]
        void LOG( string fmt, params object[] args)
        {
        }

        #region name

        /// <summary>
        /// Trigger names are hashed once and shared by all instances.
        /// </summary>
        static readonly int _GetPoint1 = Animator.StringToHash("GetPoint1");
        static readonly int _GetPoint2 = Animator.StringToHash("GetPoint2");

        #endregion
    }
}
