/*
 * Edits which main-lineup player holds each team role for the currently selected team. Start maps
 * each child of the formation root to a formation ID counted from 1 and waits for all of them to
 * load. It then creates 11 main icons on the current formation's positions and 7 substitute icons
 * in a row, wires the role icons, lays them out, refreshes them and selects the first role. Roles
 * are stored as bits in each player's mTeamRole, with role slot r using bit r + 1. Choosing a role
 * slot and then a main icon moves that role's bit from its previous holder to the clicked player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace match_viewer
{
    /// <summary>
    /// RoleView.
    /// </summary>
    public class RoleView : ViewBase
    {
        [SerializeField]
        private GameObject mFormationRoot;

        [SerializeField]
        private GameObject mSubFormationRoot;

        [SerializeField]
        private GameObject mMainIconPrefab;

        [SerializeField]
        private GameObject mSubIconPrefab;

        [SerializeField]
        private List<FormationIcon> mRoleIcons = new List<FormationIcon>();

        [SerializeField]
        private List<Text> mRoleNameLabels;

        private Dictionary<int, FormationObject> mFormations = new Dictionary<int, FormationObject>();

        private List<FormationIcon> mIcons = new List<FormationIcon>();

        private bool mIsLoaded;

        private MatchParam mMatchParam;

        private readonly int MAIN_PLAYER_MAX = 11;

        private readonly int SUB_PLAYER_MAX = 7;

        private readonly int SUB_ICON_LENGTH = 112;

        private int mSelectRoleIndex = -1;

        /// <summary>
        /// Both read through CurrentTeam, so they follow whichever side MatchParam has selected.
        /// CurrentFormation throws KeyNotFoundException if no child formation has the ID.
        /// </summary>
        public int FormationID { get { return mMatchParam.CurrentTeam.mFormationId; } }

        public FormationObject CurrentFormation { get { return mFormations[FormationID]; } }

        private IEnumerator Start()
        {
            mMatchParam = MatchParam.Instance;

            var formationID = 1;
            // Child order defines the IDs: the first child is formation 1, the second is 2, and so
            // on.
            foreach (Transform d in mFormationRoot.transform)
            {
                var obj = d.gameObject.AddComponent<FormationObject>();
                mFormations.Add(formationID, obj);
                ++formationID;
            }

            foreach (var obj in mFormations.Values)
            {
                // Waits on each formation in turn until its IsLoaded is true.
                while (!obj.IsLoaded) { yield return null; }
            }

            for (int i = 0; i < MAIN_PLAYER_MAX; i++)
            {
                var icon = Instantiate(mMainIconPrefab, CurrentFormation.Positions[i].transform).GetComponent<FormationIcon>();
                icon.Index = i;
                icon.OnClick = OnClickIconCallback;
                mIcons.Add(icon);
            }

            for (int i = 0; i < SUB_PLAYER_MAX; i++)
            {
                var icon = Instantiate(mSubIconPrefab, mSubFormationRoot.transform).GetComponent<FormationIcon>();
                // Substitute icons get indexes 11 to 17, after the main icons, so an icon's Index
                // equals its player index.
                icon.Index = MAIN_PLAYER_MAX + i;
                icon.OnClick = OnClickIconCallback;
                mIcons.Add(icon);
            }

            // Add Role Event
            for (int i = 0; i < mRoleIcons.Count; i++)
            {
                mRoleIcons[i].Index = i;
                mRoleIcons[i].OnClick = OnClickRoleCallback;
            }

            // Set before the first layout so that OnChange refreshes from now on.
            mIsLoaded = true;

            ChangeFormation(FormationID);

            Reflesh();

            OnClickRoleCallback(mRoleIcons[0]);
        }

        private void Reflesh()
        {
            // Covers all 18 icons, so mPlayers must have at least 18 entries.
            for (int i = 0; i < mIcons.Count; i++)
            {
                var icon = mIcons[i];

                var player = mMatchParam.CurrentTeam.mPlayers[i];
                icon.Lv = player.mCardLv;
                icon.Total = 0;
                icon.CardID = (int)player.mCardId;
            }

            for (int i = 0; i < (MAIN_PLAYER_MAX + SUB_PLAYER_MAX); ++i)
            {
                var icon = mIcons[i];
                var cardId = mMatchParam.CurrentTeam.mPlayers[i].mCardId;
                icon.LoadIcon(cardId, mMatchParam.CurrentTeam.mPlayers[i].mKira != 0);
            }

            for (int i = 0; i < mMatchParam.CurrentTeam.mPlayers.Length; i++)
            {
                var role = mMatchParam.CurrentTeam.mPlayers[i].mTeamRole;
                // Bits 1 to 4 of mTeamRole map to role icons 0 to 3. A player with several bits
                // set appears on several role icons, and a role with no holder keeps its previous
                // image.
                for (int j = 1; j <= 4; j++)
                {
                    if (((role >> j) & 1) != 0)
                    {
                        mRoleIcons[j - 1].LoadIcon(mMatchParam.CurrentTeam.mPlayers[i].mCardId, mMatchParam.CurrentTeam.mPlayers[i].mKira != 0);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the icon of the first player whose bit for the given role is set, or null if no
        /// player has it.
        /// </summary>
        private FormationIcon GetIconFromRole(CSDEF.CARD.TEAM_ROLE role)
        {
            for (int i = 0; i < mMatchParam.CurrentTeam.mPlayers.Length; i++)
            {
                var teamRole = mMatchParam.CurrentTeam.mPlayers[i].mTeamRole;
                if (((teamRole >> (int)role) & 1) != 0)
                {
                    return mIcons[i];
                }
            }

            return null;
        }

        private void ChangeFormation(int id)
        {
            foreach (var pair in mFormations)
            {
                if (pair.Key == id) { pair.Value.gameObject.SetActive(true); }
                else { pair.Value.gameObject.SetActive(false); }
            }

            ChangeFormationParent();
        }

        private void ChangeFormationParent()
        {
            for (int i = 0; i < MAIN_PLAYER_MAX; i++)
            {
                var icon = mIcons[i];
                icon.transform.SetParent(CurrentFormation.Positions[i].transform);
                icon.transform.localPosition = new Vector3(0f, 0f, 0f);
                icon.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                icon.transform.localScale = new Vector3(1f, 1f, 1f);
            }

            for (int i = 0; i < SUB_PLAYER_MAX; i++)
            {
                // Integer division gives -7 / 2 = -3, so the seven substitutes sit at x = -336,
                // -224, ..., 336 around their parent's origin. They are not reparented.
                var subIndex = -SUB_PLAYER_MAX / 2 + i;
                var icon = mIcons[MAIN_PLAYER_MAX + i];
                icon.transform.localPosition = new Vector3(SUB_ICON_LENGTH * subIndex, 0f, 0f);
                icon.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                icon.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

        private void OnClickIconCallback(FormationIcon icon)
        {
            // Ignored until a role is selected, and ignored for substitute icons (Index 11 and
            // up), so only main players can hold a role.
            if (mSelectRoleIndex < 0) { return; }
            if (icon.Index >= MAIN_PLAYER_MAX) { return; }

            // Release Select Icon
            var selectIcon = GetIconFromRole((CSDEF.CARD.TEAM_ROLE)(mSelectRoleIndex + 1));
            var fixRole = 0;
            if (selectIcon != null)
            {
                fixRole = (int)mMatchParam.CurrentTeam.mPlayers[selectIcon.Index].mTeamRole;
                var mask = 1 << (mSelectRoleIndex + 1);
                // The previous holder is known to have the bit set, so XOR clears it. If that
                // holder is also the clicked player, the OR below sets the bit again.
                fixRole = fixRole ^ mask;
                mMatchParam.CurrentTeam.mPlayers[selectIcon.Index].mTeamRole = (uint)fixRole;
            }

            // Set
            mRoleIcons[mSelectRoleIndex].LoadIcon((uint)icon.CardID, mMatchParam.CurrentTeam.mPlayers[icon.Index].mKira != 0);
            fixRole = (int)mMatchParam.CurrentTeam.mPlayers[icon.Index].mTeamRole;
            // e.g. for role slot 0 the mask is 1 << 1 = 2, so a role value of 0 becomes 2.
            fixRole = fixRole | (1 << (mSelectRoleIndex + 1));
            mMatchParam.CurrentTeam.mPlayers[icon.Index].mTeamRole = (uint)fixRole;

            foreach (var i in mIcons) { i.Select(false); }
            icon.Select(true);
        }

        private void OnClickRoleCallback(FormationIcon icon)
        {
            mSelectRoleIndex = icon.Index;
            foreach (var i in mRoleIcons) { i.Select(false); }
            icon.Select(true);

            // Select
            foreach (var i in mIcons) { i.Select(false); }
            // Highlights the current holder of the chosen role, if there is one.
            var select = GetIconFromRole((CSDEF.CARD.TEAM_ROLE)(mSelectRoleIndex + 1));
            if (select != null)
            {
                select.Select(true);
            }

            foreach (var i in mRoleNameLabels) { i.color = Color.white; }
            // The role name label at the same index turns red and all others turn white.
            mRoleNameLabels[mSelectRoleIndex].color = Color.red;
        }

        public override Views.ViewName GetViewName()
        {
            return Views.ViewName.FORMATION_ROLE;
        }

        public override void OnChange()
        {
            // Skipped until Start has built the formations and icons.
            if (!mIsLoaded) { return; }

            ChangeFormation(FormationID);
            Reflesh();
        }

        public override void OnBack()
        {
            Views.BackView();
        }

        public override string GetHeaderText()
        {
            return "チーム内役割設定";
        }
    }
}
