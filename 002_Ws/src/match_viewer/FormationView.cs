/*
 * Shows one team's formation, with eleven starters placed on the chosen formation's position
 * markers and seven substitutes in a row. It also lets the user pick another formation or open the
 * player, plan and role views. Start wraps each child of the formation root as a FormationObject
 * keyed 1, 2, 3… in child order, waits for all of them to load, then creates the eighteen icons
 * once; later changes only re-parent and refresh them. State is shared through MatchParam: the
 * current side picks the team, that team's mFormationId is the selected formation, and
 * mSelectIconIndex passes the tapped icon to the player view.
 */
using Ws;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using static CSDEF;
using UnityEngine.EventSystems;

namespace match_viewer
{
    /// <summary>
    /// フォーメーションビュー
    /// フォーメーションの選択と、フォーメーションへの選手アサインを行える
    /// </summary>
    public class FormationView : ViewBase
    {
        // フォーメーションオブジェクト
        // フォーメーションの位置データを格納しているインスタンス
        [SerializeField]
        private GameObject mFormationRoot;
        // 控え選手を表示する
        [SerializeField]
        private GameObject mSubFormationRoot;

        [SerializeField]
        private Text mFormationNameLabel;
        
        // アイコンのプレハブ
        [SerializeField]
        private GameObject mMainIconPrefab;
        [SerializeField]
        private GameObject mSubIconPrefab;

        // フォーメーションの選択
        [SerializeField]
        private GameObject mFormationScrollView;
        [SerializeField]
        private GameObject mFormationToggleRoot;
        [SerializeField]
        private GameObject mFormationTogglePrefab;
        // フォーメーション選択画面にて他の機能を禁止する
        // これを有効にする事でスクリーンチェックを行わなくしている
        [SerializeField]
        private GameObject mFrontCollider;
        // チーム名
        [SerializeField]
        private Text mTeamLabel;

        /// <summary>
        /// False until Start has built all icons; OnChange does nothing before then because Reflesh
        /// indexes mIcons.
        /// </summary>
        private bool mIsLoaded = false;
        /// <summary>
        /// Set once the first OnClickFormation has built the toggles, so later openings reuse them.
        /// </summary>
        private bool mFormationToggleLoaded = false;
        /// <summary>
        /// Reads and writes go through the current side's team, so switching side also switches the
        /// selected formation.
        /// </summary>
        public int FormationID { get { return mMatchParam.CurrentTeam.mFormationId; } }
        /// <summary>
        /// Dictionary indexer: throws KeyNotFoundException if the team's id is not one of the keys
        /// 1..N assigned in Start.
        /// </summary>
        public FormationObject CurrentFormation { get { return mFormations[FormationID]; } }
        // フォーメーション
        private Dictionary<int, FormationObject> mFormations = new Dictionary<int, FormationObject>();
        // フォーメーショントグル
        private List<GameObject> mFormationToggles = new List<GameObject>();
        // アイコン
        private List<FormationIcon> mIcons = new List<FormationIcon>();
        /// <summary>
        /// Icons 0–10 are starters on formation positions and 11–17 are substitutes; the team's
        /// mPlayers is indexed the same way, so it needs at least 18 entries.
        /// </summary>
        private readonly int MAIN_PLAYER_MAX = 11;
        private readonly int SUB_PLAYER_MAX = 7;
        /// <summary>
        /// Horizontal spacing in local units between neighbouring substitute icons.
        /// </summary>
        private readonly int SUB_ICON_LENGTH = 112;
        /// <summary>
        /// Indexed by mCurrentSide, which OnClickTeamNext and OnClickTeamPrev keep at 0 or 1.
        /// </summary>
        private readonly string[] TeamNames = {
            "自チーム","敵チーム"
        };
        // 自分のチームか
        private bool IsMySide { get { return mMatchParam.mCurrentSide == 0; } }
        /// <summary>
        /// Set by OnClickFormation when the toggles already exist; Update consumes and clears it.
        /// </summary>
        private bool mRequestToggleEnable = false;

        private MatchParam mMatchParam;

        /// <summary>
        /// ロード処理
        /// </summary>
        IEnumerator Start()
        {
            // Every member that reads mMatchParam depends on this assignment.
            mMatchParam = MatchParam.Instance;

            // フォーメーション毎のポジション情報をインスタンス作成
            int key = 1;
            // Keys follow child order starting at 1, so the N-th child must hold the layout for
            // formation id N in the master data.
            foreach (Transform formationRoot in mFormationRoot.transform)
            {
                var obj = formationRoot.gameObject.AddComponent<FormationObject>();
                mFormations.Add(key, obj);
                key++;
            }

            // ロードに時間がかかるため待つ
            foreach (var formation in mFormations.Values) 
            {
                while (!formation.IsLoaded) yield return null;
            }

            // アイコンをインスタンス化
            for (int i = 0; i < MAIN_PLAYER_MAX; i++)
            {
                // Starters are created under the current formation's markers, so Positions must
                // have at least eleven entries.
                var iconObject = Instantiate(mMainIconPrefab, CurrentFormation.Positions[i].transform);
                FormationIcon icon = iconObject.GetComponent<FormationIcon>();
                // Index is the mPlayers slot that OnClickIconCallback hands to the player view.
                icon.Index = i;
                icon.OnClick = OnClickIconCallback;
                mIcons.Add(icon);
            }
            for (int i = 0; i < SUB_PLAYER_MAX; i++)
            {
                // Substitutes stay under mSubFormationRoot and are spread out by
                // ChangeFormationParent.
                var iconObject = Instantiate(mSubIconPrefab, mSubFormationRoot.transform);
                FormationIcon icon = iconObject.GetComponent<FormationIcon>();
                // Substitute indexes continue after the starters, giving 11 to 17.
                icon.Index = MAIN_PLAYER_MAX + i;
                icon.OnClick = OnClickIconCallback;
                mIcons.Add(icon);
            }

            mIsLoaded = true;
            // ChangeFormation re-parents the icons and writes the id back; Reflesh repeats that
            // and then fills the icons with player data.
            ChangeFormation(FormationID);
            Reflesh();
        }

        /// <summary>
        /// A request from OnClickFormation is served here by turning the selected toggle's
        /// ImageSelected image off and on again, which makes the UI re-register it for redrawing
        /// after the scroll view is shown again.
        /// </summary>
        private void Update()
        {
            // スクロールが切り替わる際 Imageオブジェクトを書き換える
            if (mRequestToggleEnable) {
                mRequestToggleEnable = false;
                // List index FormationID - 1 finds the right toggle only when the master keys were
                // enumerated as 1, 2, 3… when the toggles were built.
                var selectedImage = mFormationToggles[FormationID - 1].transform.FindChild("ImageSelected").GetComponent<Image>();
                selectedImage.enabled = false;
                selectedImage.enabled = true; 
            }
        }

        private void OnClickIconCallback(FormationIcon icon)
        {
            // PlayerView reads this index as its IconIndex and edits that slot of mPlayers.
            mMatchParam.mFormationParam.mSelectIconIndex = icon.Index;
            Views.ChangeView(Views.ViewName.FORMATION_PLAYER);
        }

        /// <summary>
        /// 切り替わった時に呼ばれる
        /// 表示とかを初期化する
        /// </summary>
        public override void OnChange()
        {
            // Before Start finishes, mIcons is empty and the formations are not loaded, so the
            // refresh is skipped; Start runs its own refresh at the end.
            if (!mIsLoaded)
            {
                return;
            }
            Reflesh();
        }

        // 表示初期化
        private void Reflesh()
        {
            // Re-applied because the side may have changed and each team keeps its own formation
            // id.
            ChangeFormation(FormationID);

            // Total is the sum of every value in the card's parameter dictionary for its level and
            // kira flag, with role NONE; each uint is cast to int before it is added.
            for (int i=0; i< mIcons.Count; i++)
            {
                var icon = mIcons[i];
                var player = mMatchParam.CurrentTeam.mPlayers[i];
                icon.Lv = player.mCardLv;

                // Reset first because the loop below adds to Total.
                icon.Total = 0;
                // 能力の合計値を取得して表示する
                var dic = CardUtil.GetParamsDic(player.mCardId, player.mCardLv, player.mKira != 0L, false, CARD.ROLE.NONE);
                foreach (uint v in dic.Values)
                {
                    icon.Total += (int)v;
                }
                icon.CardID = (int)player.mCardId;
            }

            // アイコンを初期化する
            for (int i = 0; i < MAIN_PLAYER_MAX + SUB_PLAYER_MAX; i++)
            {
                var icon = mIcons[i];
                uint cardID = mMatchParam.CurrentTeam.mPlayers[i].mCardId;
                // Any non-zero mKira counts as kira here.
                icon.LoadIcon(cardID, mMatchParam.CurrentTeam.mPlayers[i].mKira != 0L);
            }

            // チーム名
            mTeamLabel.text = TeamNames[mMatchParam.mCurrentSide];
        }

        /// <summary>
        /// フォーメーションの作り直しをかける
        /// </summary>
        private void ChangeFormation(int id)
        {
            // Written first because CurrentFormation, used by ChangeFormationParent, reads this
            // id.
            mMatchParam.CurrentTeam.mFormationId = id;
            mFormationNameLabel.text = MasterData.Formation[id].FormationName;
            // Only the formation whose key equals id stays active; all others are hidden.
            foreach (var formation in mFormations)
            {
                if (formation.Key == id)
                {
                    formation.Value.gameObject.SetActive(true);
                }
                else
                {
                    formation.Value.gameObject.SetActive(false);
                }
            }
            ChangeFormationParent();
        }

        /// <summary>
        /// フォーメーションの表示で使用しているオブジェクトのparentをCurrentFormationに書き換える
        /// </summary>
        private void ChangeFormationParent()
        {
            // Starters move onto the active formation's markers with local position and rotation
            // zeroed and scale 1, so each icon sits exactly on its marker.
            for (int i = 0; i < MAIN_PLAYER_MAX; i++)
            {
                FormationIcon icon = mIcons[i];
                icon.transform.SetParent(CurrentFormation.Positions[i].transform);
                icon.transform.localPosition = new Vector3(0, 0, 0);
                icon.transform.localEulerAngles = new Vector3(0, 0, 0);
                icon.transform.localScale = new Vector3(1, 1, 1);
            }
            for (int i = 0; i < SUB_PLAYER_MAX; i++)
            {
                // SUB_PLAYER_MAX / 2 is 3 by integer division, so dis runs from -3 to 3 and the
                // seven icons sit at x = -336, -224, …, 336, centred on the root.
                int dis = -(SUB_PLAYER_MAX / 2) + i;
                FormationIcon icon = mIcons[MAIN_PLAYER_MAX + i];
                icon.transform.localPosition = new Vector3(SUB_ICON_LENGTH * dis, 0, 0);
                icon.transform.localEulerAngles = new Vector3(0, 0, 0);
                icon.transform.localScale = new Vector3(1, 1, 1);
            }
        }

        /// <summary>
        /// フォーメーション変更を押した時に呼ばれる
        /// </summary>
        public void OnClickFormation()
        {
            // コンテンツを表示
            mFrontCollider.SetActive(true);
            mFormationScrollView.SetActive(true);

            // すでに読み込み済だったら処理しない
            if (mFormationToggleLoaded)
            {
                // The toggles already exist; Update redraws the selected image on its next run.
                mRequestToggleEnable = true;
                return;
            }
            // 選択肢を作成
            foreach (int id in MasterData.Formation.GetKeys())
            {
                // One toggle is made per formation key, in the order GetKeys returns them;
                // OnSelectFormation later maps list index i to id i + 1.
                GameObject toggleObject = Instantiate(mFormationTogglePrefab,mFormationToggleRoot.transform);
                var transformPos = toggleObject.transform.localPosition;
                // After parenting, z is reset to 0 and scale to 1.
                transformPos.z = 0;
                toggleObject.transform.localPosition = transformPos;
                toggleObject.transform.localScale = Vector3.one;

                // コールバック登録
                Toggle toggle = toggleObject.GetComponent<Toggle>();
                // The handler uses the id captured for this iteration and does not look at the
                // toggle's new value.
                toggle.onValueChanged.AddListener((flg) => OnSelectFormation(id));

                // アイコンを取得
                Image icon = toggleObject.GetComponent<Image>();
                // The sprite loads asynchronously, and the toggle is shown without it until
                // GetFormationIcon finishes.
                StartCoroutine(GetFormationIcon(icon, (uint)id));

                // At creation only the current formation's ImageSelected is set to full white; the
                // others keep the prefab colour until a selection is made.
                if (id == FormationID)
                { 
                    toggleObject.transform.FindChild("ImageSelected").GetComponent<Image>().color = Color.white;
                }

                mFormationToggles.Add(toggleObject);
            }
            mFormationToggleLoaded = true;
        }
        /// <summary>
        /// フォーメーションを選択した時に呼ばれる
        /// </summary>
        /// <param name="formationId"></param>
        private void OnSelectFormation(int formationId)
        {
            // The edit data sets up the chosen formation for the current side before the view
            // itself changes.
            mMatchParam.mAIParam.mEditData.SetUpFormation(formationId, mMatchParam.mCurrentSide);

            Color color = new Color(1, 1, 1, 0);
            for (int i = 0; i < mFormationToggles.Count; i++)
            {
                // Alpha 1 shows ImageSelected only on the toggle at list index formationId - 1,
                // and every other toggle gets alpha 0; for example, formationId 3 lights index 2.
                color.a = 0;
                if (i + 1== formationId)
                {
                    color.a = 1;
                }

                Image selectedImage = mFormationToggles[i].transform.FindChild("ImageSelected").GetComponent<Image>();
                selectedImage.color = color;
            }

            // Closing the picker also removes the collider that blocked other input.
            mFormationScrollView.SetActive(false);
            mFrontCollider.SetActive(false);
            ChangeFormation(formationId);
        }
        /// <summary>
        /// フォーメーションのアイコンを取得する
        /// </summary>
        public IEnumerator GetFormationIcon(Image target, uint formationId)
        {
            // A null target ends the coroutine without requesting a sprite.
            if (target == null)
            {
                yield break;
            }

            Sprite iconTexture = null;
            bool isIconLoadEnd = false;
            // The callback may run later; the flag tells the wait below when the sprite has
            // arrived, and the coroutine keeps waiting until it does.
            TextureLoader.FormationIconAgent.ExecSprite((tex) =>
            {
                iconTexture = tex;
                isIconLoadEnd = true;
            }, formationId);

            yield return new WaitWhile(() => !isIconLoadEnd);

            // 指定したオブジェクトにテクスチャを適用する
            target.sprite = iconTexture;
        }

        /// <summary>
        /// 表示する側のチームを切り替える
        /// </summary>
        public void OnClickTeamNext()
        {
            // The side wraps within 0 and 1: from 1 it goes to 2 and is brought back to 0.
            mMatchParam.mCurrentSide++;
            if (mMatchParam.mCurrentSide >= 2)
            {
                mMatchParam.mCurrentSide -= 2;
            }
            // Redraws icons, formation and team name for the newly selected side.
            Reflesh();
        }
        /// <summary>
        /// 表示する側のチームを切り替える
        /// </summary>
        public void OnClickTeamPrev()
        {
            // From 0 the side goes to -1 and is brought back to 1.
            mMatchParam.mCurrentSide--;
            if (mMatchParam.mCurrentSide < 0)
            {
                mMatchParam.mCurrentSide += 2;
            }
            Reflesh();
        }

        /// <summary>
        /// ビュー名を返す
        /// </summary>
        public override string GetHeaderText() { return "フォーメーション・選手設定"; }

        /// <summary>
        /// ビュー名を返す
        /// </summary>
        public override Views.ViewName GetViewName() { return Views.ViewName.FORMATION_VIEW; }

        /// <summary>
        /// Opens the substitution plan view handled by PlanView.
        /// </summary>
        public void OnClickPlan()
        {
            Views.ChangeView(Views.ViewName.FORMATION_PLAN);
        }

        public void OnClickRole()
        {
            Views.ChangeView(Views.ViewName.FORMATION_ROLE);
        }
    }
}
