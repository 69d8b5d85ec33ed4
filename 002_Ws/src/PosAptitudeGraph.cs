/*
 * Shows one colored image per player role, with its color and visibility taken from that role's
 * aptitude level. List slot i belongs to the role whose value is i + 1; the setters and OnValidate
 * use that mapping, and a NONE aptitude hides the image. The card overload reads aptitudes from
 * master data and passes them through the per-role setter.
 */
using System.Collections.Generic;
using static CSDEF.CARD;
using Ws;
using UnityEngine;
using UnityEngine.UI;

public class PosAptitudeGraph : MonoBehaviour {

    [SerializeField]
    List<AptElm> aptitudeList = new List<AptElm>(MAX_ROLE_NUM);

    [System.Serializable]
    class AptElm {
        public Image img;
        public ROLE_APPROPRIATENESS appropriateness;
    }

    const int MAX_ROLE_NUM = 13;

    /// <summary>
    /// Runs in the editor when inspector values change, so hand-set aptitudes show their colors
    /// there.
    /// </summary>
    void OnValidate() {

        for (int i = 0; i < aptitudeList.Count; i++) {

            ROLE role = (ROLE)(i + 1);
            var image = aptitudeList[i];

            var img = image.img;
            if (img != null) {
                img.color = getRoleAptitudeColor(role, image.appropriateness);
                img.enabled = (image.appropriateness == ROLE_APPROPRIATENESS.NONE) ? false : true;
            }
        }
    }

    public Color getRoleAptitudeColor(ROLE role, ROLE_APPROPRIATENESS app, bool bFormation = false) {
        // 'FWD', 'BACK', 'GK', 'COACH'
        ROLE4 role4 = CardUtil.TransRoleToRole4(role);

        Color c = CardUtil.GetBaseColor(role4, app, bFormation);
        return c;
    }

    public ROLE_APPROPRIATENESS GetAppropriateness(ROLE role) {

        int index = ((int)role) - 1;
        if (role != ROLE.NONE && index < aptitudeList.Count) {
            return aptitudeList[index].appropriateness;
        }
        return ROLE_APPROPRIATENESS.NONE;
    }


    public void SetAppropriateness(ROLE role, ROLE_APPROPRIATENESS appropriateness) {

        int index = ((int)role) - 1;
        if (role != ROLE.NONE && index < aptitudeList.Count) {
            if (aptitudeList[index].appropriateness != appropriateness) {

                aptitudeList[index].appropriateness = appropriateness;

                var img = aptitudeList[index].img;
                img.color = getRoleAptitudeColor(role, appropriateness);
                img.enabled = (appropriateness == ROLE_APPROPRIATENESS.NONE) ? false : true;
            }
        }
    }

    public void SetAppropriateness(uint cardId) {
        ReadOnlyDictionary<ROLE, ROLE_APPROPRIATENESS> poss = null;
        if (cardId != 0) {
            var cardMaster = Ws.MasterData.Card[cardId];
            if (cardMaster != null) {
                poss = cardMaster.GetPosApts();
            }
        }

        // Walks role values 0 through MAX_ROLE_NUM and skips NONE. With no card or no master
        // entry, every role is set to NONE, which hides all images.
        for (int i = 0; i <= MAX_ROLE_NUM; i++) {

            var role = (ROLE)i;
            if (role != ROLE.NONE) {
                SetAppropriateness(role, (poss == null) ? ROLE_APPROPRIATENESS.NONE : poss[role]);
            }
        }
    }
}
