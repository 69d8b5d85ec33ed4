/*
 * Switches a label between team name and player name. Start shows the team name and then follows
 * each label-switched event from the event manager; OnDestroy unsubscribes.
 */
using UnityEngine;

namespace match.panel
{
    /// <summary>
    /// プレイヤーラベル用Component.
    /// </summary>
    internal class MatchPanelPlayerLabelChangerComponent : MonoBehaviour
    {
        public GameObject TeamNameLabel;
        public GameObject PlayerNameLabel;

        /// <exclude/>
        void OnDestroy()
        {
            MatchEventMan eventMan = MatchEventMan.GetInstance();
            if (eventMan != null) 
            {
                eventMan.OnPlayerLabelSwitched -= this.onPlayerLabelSwitched;
            }
        }

        /// <exclude/>
        private void Start()
        {
            // Applied before subscribing, so the team name shows until the first switch event
            // arrives.
            onPlayerLabelSwitched(CSDEF.MATCH3D.PLAYER_LABEL_TYPE.TEAM_NAME);

            MatchEventMan eventMan = MatchEventMan.GetInstance();
            eventMan.OnPlayerLabelSwitched += this.onPlayerLabelSwitched;
        }

        private void onPlayerLabelSwitched(CSDEF.MATCH3D.PLAYER_LABEL_TYPE type)
        {
            // Types other than PLAYER_NAME and TEAM_NAME leave both labels as they are.
            switch (type)
            {
                case CSDEF.MATCH3D.PLAYER_LABEL_TYPE.PLAYER_NAME:
                    TeamNameLabel.SetActive(false);
                    PlayerNameLabel.SetActive(true);
                    break;
                case CSDEF.MATCH3D.PLAYER_LABEL_TYPE.TEAM_NAME:
                    TeamNameLabel.SetActive(true);
                    PlayerNameLabel.SetActive(false);
                    break;
            }
        }
    };
};
