/*
 * Fills a label with a skill's name from the shared match data, clears it when no match state
 * exists, and does nothing when no label is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using match.defines;
using match.data;

namespace match.effect {
    internal class MatchEffectSkillNameComponent : MonoBehaviour {
        public Text Label; //必殺技名テキスト

        public void SetSkill(SkillID skillId) {
            if (Label == null) {
                return;
            }

            MatchCommon common = MatchCommon.Common;
            if (common == null) {
                Label.text = string.Empty;
                return;
            }

            MatchSkillData skillData = common.Data.GetSkillData( skillId );
            Label.text = skillData.SkillName;
        }
    }
}
