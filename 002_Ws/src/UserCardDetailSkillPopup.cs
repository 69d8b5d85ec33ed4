/*
 * Fills a skill detail popup for one card. Up to three special-skill slots and one team-skill slot
 * are each hidden when the card's master data gives skill id 0; otherwise they show a name, a
 * description and a rank icon. Special skills also take their level from the card's work data,
 * which picks the lock panel and, through GetSpSkillColor, the plate, name and logo colors.
 * IsSkillEnable ends true when at least one slot is shown.
 */
using System;
using Ws.WorkData.Common;
using Ws.TextureLoader;
using UnityEngine;
using UnityEngine.UI;

public class UserCardDetailSkillPopup : MonoBehaviour
{
    [Serializable]
    private class SkillElm
    {
        public GameObject rootObj;
        public Image nameBase;
        public Text nameText;
        public Text explainText;
        public Image rankIcon;
        public Image logoIcon;
        public GameObject lockPanel;
    }
    [SerializeField] private SkillElm _teamSkill;
    /// <summary>
    /// Setup reads indices 0–2, so this array needs at least three entries.
    /// </summary>
    [SerializeField] private SkillElm[] _spSkills = new SkillElm[3];

    public bool IsSkillEnable { get; private set; }

    private static readonly Color32 BASE_COLOR_NORMAL      = new Color32(0x00, 0x57, 0xa9, 0xff);
    private static readonly Color32 BASE_COLOR_SUPER       = new Color32(0x21, 0xa9, 0xed, 0xff);
    private static readonly Color32 TEXT_COLOR_NORMAL      = new Color32(0xff, 0xff, 0xff, 0xff);
    private static readonly Color32 TEXT_COLOR_SUPER       = new Color32(0xff, 0xd7, 0x36, 0xff);
    private static readonly Color32 LOGO_COLOR_NORMAL      = new Color32(0xff, 0xff, 0xff, 0x64);
    private static readonly Color32 LOGO_COLOR_SUPER       = new Color32(0xc8, 0xff, 0x00, 0x64);
    private static readonly Color32 EXPLAIN_COLOR_LOCKED   = new Color32(0x3c, 0x3c, 0x3c, 0xff);
    private static readonly Color32 EXPLAIN_COLOR_UNLOCKED = new Color32(0x00, 0x00, 0x00, 0xff);

    /// <summary>
    /// Only the super-enhanced level gets the super palette; every other level, including locked,
    /// gets the normal one.
    /// </summary>
    public static void GetSpSkillColor(CSDEF.SPSKILL.LV skillLv, out Color namePlateColor, out Color nameTextColor, out Color logoIconColor)
    {
        switch (skillLv)
        {
            case CSDEF.SPSKILL.LV.UNLOCKED_SUPER_ENHANCED:
                namePlateColor = BASE_COLOR_SUPER;
                nameTextColor  = TEXT_COLOR_SUPER;
                logoIconColor  = LOGO_COLOR_SUPER;
                break;
            default:
                namePlateColor = BASE_COLOR_NORMAL;
                nameTextColor  = TEXT_COLOR_NORMAL;
                logoIconColor  = LOGO_COLOR_NORMAL;
                break;
        }
    }

    public void Setup(CardWork wkCard)
    {
        Action<SkillElm, CSDEF.SPSKILL.LV> colorSettingFunc = (SkillElm e, CSDEF.SPSKILL.LV v) =>
            {
                Color namePlateColor;
                Color nameTextColor;
                Color logoIconColor;
                GetSpSkillColor(v, out namePlateColor, out nameTextColor, out logoIconColor);
                e.nameBase.color = namePlateColor;
                e.nameText.color = nameTextColor;
                e.logoIcon.color = logoIconColor;
                // Description color depends only on whether the level is locked.
                e.explainText.color = (v == CSDEF.SPSKILL.LV.LOCKED)
                                       ? EXPLAIN_COLOR_LOCKED
                                       : EXPLAIN_COLOR_UNLOCKED;
            };

        // Reset first, so calling Setup again with a card that has no skills reports false.
        IsSkillEnable = false;

        UInt32 _cardId = wkCard.CardId;
        var mCard = Ws.MasterData.Card[_cardId];
        for (int i = 0; i < 3; ++i)
        {
            var elm = _spSkills[i];
            UInt32 spSkillId = ExMasterCard.GetSpSkillId(mCard, i);
            // The card's level list is indexed by slot, so it must hold at least three values.
            var spSkillLv = (CSDEF.SPSKILL.LV)wkCard.GetSpSkillLvs()[i];
            if (spSkillId == 0)
            {
                elm.rootObj.SetActive(false);
                continue;
            }

            IsSkillEnable = true;
            elm.rootObj.SetActive(true);

            var mSpSkill = Ws.MasterData.CardSpSkill[spSkillId];
            elm.nameText.text     = mSpSkill.GetSpSkillName(spSkillLv);
            elm.explainText.text  = mSpSkill.SpSkillDesc;
            elm.lockPanel.SetActive(spSkillLv == CSDEF.SPSKILL.LV.LOCKED);
            CSDEF.SPSKILL.RANK spSkillRank = mSpSkill.SpSkillRank;
            colorSettingFunc(elm, spSkillLv); // 色を設定

            // elm is declared inside the loop, so each callback sets the rank icon of its own slot
            // rather than the last one.
            SkillRankIconAgent.ExecSprite((Sprite spr) => { elm.rankIcon.SetSpriteAndEnabled(spr); }, spSkillRank);
        }

        // The do/while(false) lets break skip the rest of the team-skill setup when the card has
        // none.
        do
        {
            var elm = _teamSkill;
            UInt32 teamSkillId = mCard.TeamSkillId;
            if (teamSkillId == 0)
            {
                elm.rootObj.SetActive(false);
                break;
            }

            IsSkillEnable = true;
            elm.rootObj.SetActive(true);
            // Team skills get no level-based colors or lock panel; only the texts and the rank
            // icon are set.
            var mTeamSkill = Ws.MasterData.CardTeamSkill[teamSkillId];
            elm.nameText.text     = mTeamSkill.TeamSkillName;
            elm.explainText.text  = mTeamSkill.GetTeamSkillDesc();
            CSDEF.TEAMSKILL.RANK teamSkillRank = mTeamSkill.Rank;
            SkillRankIconAgent.ExecSprite((Sprite spr) => { elm.rankIcon.SetSpriteAndEnabled(spr); }, teamSkillRank);
        } while (false);
    }
}
