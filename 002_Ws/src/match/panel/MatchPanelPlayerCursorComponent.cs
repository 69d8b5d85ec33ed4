/*
 * Points an arrow at a spot on the x axis on the attacking side of the target team, recomputing
 * the spot at start and on each half change. Start destroys the object if no arrow is assigned.
 */
using UnityEngine;

namespace match.panel
{
    /// <summary>
    /// プレイヤーカーソル用Component.
    /// </summary>
    internal class MatchPanelPlayerCursorComponent : MonoBehaviour
    {
        public GameObject Arrow;
        public match.defines.TeamTarget TargetTeam;
        private Vector3 m_lookAt;
        /// <exclude/>
        void Dispose()
        {
            // Removes the half-change handler when an event manager exists.
            MatchEventMan eventMan = MatchEventMan.GetInstance();
            if (eventMan != null)
            {
                eventMan.OnHalfChanged -= this.onHalfChanged;
            }
        }

        /// <exclude/>
        private void Start()
        {
            if (Arrow == null)
            {
                Destroy(gameObject);
                return;
            }
            updateLookAt();

            MatchEventMan eventMan = MatchEventMan.GetInstance();
            eventMan.OnHalfChanged += this.onHalfChanged;
        }

        /// <exclude/>
        private void Update()
        {
            Arrow.transform.LookAt(m_lookAt);
        }

        private void updateLookAt()
        {
            // Example: an OffenseDir().x of -1 gives the point (-52.63, 0, 0).
            m_lookAt = new Vector3(52.63f * TargetTeam.GetSide().OffenseDir().x, 0.0f, 0.0f);
        }

        private void onHalfChanged(match.defines.MatchHalf matchHalf)
        {
            updateLookAt();
        }
    };
};
