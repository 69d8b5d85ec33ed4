/*
 * Makes the excitement-point layer visible, finds the gauge bar under the match root and records
 * its settled world position. It then moves the bar onto this anchor: it parents the bar here,
 * rebuilds the layout and returns it to its old parent while keeping the new world position.
 * OnDestroy puts the bar back at the recorded position.
 */
namespace match.panel
{
    using UnityEngine;
    using UnityEngine.UI;

    class MatchPanelExcitementPointHalfTimeAnchorComponent : MonoBehaviour
    {
        GameObject m_panel;
        Vector3 m_orgPos;
        bool m_orgPosFixed = false;
        
        void OnDestroy()
        {
            if ( m_panel == null) {
                return;
            }
            
            // The position is restored only if Start found a bar and recorded it.
            if ( m_orgPosFixed) {
                m_panel.transform.position = m_orgPos;
            }
        }

        void Start()
        {
            MatchPanelMan.SetVisible( PanelLayer.ExcitementPointPanel, true);

            var barBase = MatchCommon.Common.RootTransform.gameObject.GetComponentInChildren<MatchPanelExcitementPointBarComponentBase>();
            if ( barBase == null) {
                return;
            }
            m_panel = barBase.gameObject;
         
            // 表示位置を元に戻す
         
            LayoutRebuilder.MarkLayoutForRebuild( m_panel.transform as RectTransform);
            // The layout is rebuilt before the position is read so the recorded position reflects
            // the settled layout.
            MatchPanelMan.UpdateUILayout();
         
            m_orgPos = m_panel.transform.position;
            m_orgPosFixed = true;
            
            // 半時間アンカーの位置にきちんと移動させる
            
            var parent = m_panel.transform.parent;
            // Parenting with worldPositionStays false lays the bar out relative to this anchor.
            // The later SetParent with true keeps that new world position under the original
            // parent.
            m_panel.transform.SetParent( transform, false);
            LayoutRebuilder.MarkLayoutForRebuild( m_panel.transform as RectTransform);
            MatchPanelMan.UpdateUILayout();
            m_panel.transform.SetParent( parent, true);
            MatchPanelMan.UpdateUILayout();
        }
    }
}
