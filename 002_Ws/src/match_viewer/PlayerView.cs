/*
 * Edits one player of the current team: card id, level, limit-break count, kira flag, three
 * special skills and four senses. The player is the slot FormationView stored in mSelectIconIndex,
 * and each property below reads and writes that slot of MatchParam.CurrentTeam.mPlayers directly.
 * Input handlers parse and store a value, then Reflesh redraws the card and the skill and sense
 * lists from the stored data and keeps the level within the maximum for the current card and
 * limit-break count. Skill and sense rows report edits back through the callbacks passed to their
 * Init.
 */
using Ws;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace match_viewer
{
    public class PlayerView : ViewBase
    {
        [SerializeField]
        private CardView mCardView;
        [SerializeField]
        private InputField mCardIdInput;
        [SerializeField]
        private InputField mCardLvInput;
        [SerializeField]
        private InputField mLBInput;
        [SerializeField]
        private GameObject mKiraCheckBox;

        [SerializeField]
        private GameObject mSpSkillContentPrefab;
        [SerializeField]
        private GameObject mSpSkillContentRoot;
        [SerializeField]
        private GameObject mSpSkillRoot;
        [SerializeField]
        private GameObject mSenseContentPrefab;
        [SerializeField]
        private GameObject mSenseContentRoot;
        [SerializeField]
        private GameObject mSenseRoot;
        [SerializeField]
        private Text mSpSkillButtonLabel;
        [SerializeField]
        private Text mSenseButtonLabel;

        // ロードが完了しているか
        private bool mIsLoaded = false;
        // スキルコンテンツ
        private List<SpSkillContent> mSpSkillList = new List<SpSkillContent>();
        // 持ち味コンテンツ
        private List<SenseContent> mSenseList = new List<SenseContent>();
        // 構造体のアクセスを楽にし、1ビュー内に表示する物が1対1の関係になる様アクセスを行うラッパー
        private MatchParam mMatchParam;


        // アイコンのインデックス
        private int IconIndex { get { return mMatchParam.mFormationParam.mSelectIconIndex; } }
        // 選手のカードID
        private uint CardId { get { return mMatchParam.CurrentTeam.mPlayers[IconIndex].mCardId; }
            // Each access indexes mPlayers afresh, so a change of selected icon or side in
            // MatchParam is followed at once.
            set
            {
                mMatchParam.CurrentTeam.mPlayers[IconIndex].mCardId = value;
            }
        }
        // 選手のカードレベル
        private ushort CardLv {
            get { return mMatchParam.CurrentTeam.mPlayers[IconIndex].mCardLv; }
            set
            {
                mMatchParam.CurrentTeam.mPlayers[IconIndex].mCardLv = value;
            }
        }
        // 選手のリミットブレイク回数
        private uint LB {
            get { return mMatchParam.CurrentTeam.mPlayers[IconIndex].mLBCnt; }
            set
            {
                mMatchParam.CurrentTeam.mPlayers[IconIndex].mLBCnt = value;
            }
        }
        // キラカードか
        private long Kira {
            // Stored as a long; this view treats only 1 as kira, while FormationView treats any
            // non-zero value as kira.
            get { return mMatchParam.CurrentTeam.mPlayers[IconIndex].mKira; }
            set
            {
                mMatchParam.CurrentTeam.mPlayers[IconIndex].mKira = value;
            }
        }

        /// <summary>
        /// ロード処理
        /// </summary>
        void Start()
        {
            mMatchParam = MatchParam.Instance;

            // InputFieldにコールバックを追加
            mCardIdInput.onEndEdit.AddListener((text) =>
            {
                uint result = 0;
                // Invalid text leaves the id unchanged; in either case the field is rewritten from
                // the stored id.
                if (uint.TryParse(text, out result))
                {
                    CardId = result;
                    Views.ReloadView();
                }
                mCardIdInput.text = CardId.ToString();
            });
            mCardLvInput.onEndEdit.AddListener((text) =>
            {
                ushort result = 0;
                if(ushort.TryParse(text, out result))
                {
                    // The level is clamped to the range from 1 to the maximum CardUtil gives for
                    // this card and limit-break count, so 0 becomes 1.
                    result = (ushort)Mathf.Clamp(result, 1, (int)CardUtil.GetLevelMax(CardId, LB));
                    CardLv = result;
                }
                mCardLvInput.text = CardLv.ToString();
            });
            mLBInput.onEndEdit.AddListener((text) =>
            {
                uint result = 0;
                if (uint.TryParse(text, out result))
                {
                    // Limit breaks are kept within 0–10; a parsed value above int.MaxValue turns
                    // negative in the int cast and clamps to 0.
                    result = (uint)Mathf.Clamp((int)result, 0, 10);
                    LB = result;
                }
                // On failed parsing result is 0 and LB is unchanged; Reflesh then rewrites the
                // field from LB and re-clamps the level, whose maximum depends on LB.
                mLBInput.text = result.ToString();
                Reflesh();
            });
            
            // Placeholder that Reflesh replaces with the stored count.
            mLBInput.text = "0"; 

            // スキル部分をロード
            for (int i = 0; i < 3; i++)
            {
                // Three skill rows are created, each initialised with its index 0–2, which
                // OnEditSpSkillContent uses to pick the skill slot.
                var content = Instantiate(mSpSkillContentPrefab, mSpSkillContentRoot.transform).GetComponent<SpSkillContent>();
                content.transform.localPosition = new Vector3(0, 0, 0);
                content.transform.localEulerAngles = new Vector3(0, 0, 0);
                content.transform.localScale = new Vector3(1, 1, 1);
                content.Init(i, OnEditSpSkillContent);
                mSpSkillList.Add(content);
            }
            for(int i = 0;i< 4; i++)
            {
                // Four sense rows are created with indexes 0–3, matching the mSenses slots.
                var content = Instantiate(mSenseContentPrefab, mSenseContentRoot.transform).GetComponent<SenseContent>();
                content.transform.localPosition = new Vector3(0, 0, 0);
                content.transform.localEulerAngles = new Vector3(0, 0, 0);
                content.transform.localScale = new Vector3(1, 1, 1);
                content.Init(i, OnEditSenseContent);
                mSenseList.Add(content);
            }

            // The view opens on the skill tab.
            OnClickSpSkill();
            // mIsLoaded is set before the reload so that OnChange, which returns early until then,
            // can refresh.
            mIsLoaded = true;
            Views.ReloadView();

        }

        /// <summary>
        /// 切り替わった時に呼ばれる
        /// 表示とかを初期化する
        /// </summary>
        public override void OnChange()
        {
            if (!mIsLoaded)
            {
                return;
            }
            Reflesh();
        }

        // 表示を更新
        private void Reflesh()
        {
            mCardIdInput.text = CardId.ToString();
            // The stored level is clamped and written back, so lowering LB also lowers a level
            // above the new maximum, and a stored level of 0 is raised to 1.
            int tmpLv = Mathf.Clamp(CardLv, 1, (int)CardUtil.GetLevelMax(CardId, LB));
            CardLv = (ushort)tmpLv;
            mCardLvInput.text = tmpLv.ToString();
            mLBInput.text = LB.ToString();
            mKiraCheckBox.gameObject.SetActive(Kira == 1);
            mCardView.SetCardSize(CSDEF.CARD.SIZE.MIDDLE);
            mCardView.SetCard(CardId, Kira == 1,null);
            for (int i = 0; i < 3; i++)
            {
                var spSkill = mMatchParam.CurrentTeam.mPlayers[IconIndex].mSkills[i];
                int id = spSkill.mID;
                byte lv = spSkill.mLv;
                SpSkillContent content = mSpSkillList[i];
                content.ID = id;
                // The skill name comes from the master entry for the id together with the skill
                // level.
                content.Name = ExMasterCardSpSkill.GetSpSkillName(MasterData.CardSpSkill[id],lv);
                content.Lv = lv;
            }
            for(int i= 0;i< 4; i++)
            {
                var sense = mMatchParam.CurrentTeam.mPlayers[IconIndex].mSenses[i];
                SenseContent content = mSenseList[i];
                int id = sense.mID;
                content.ID = id;
                content.Name = MasterData.CardKnack[id].CardKnackName;
            }
        }

        /// <summary>
        /// ヘルプの表示でビュー名を返す
        /// </summary>
        public override string GetHeaderText()
        {
            // mMatchParam is only set in Start, so the header stays empty until loading has
            // finished.
            if (!mIsLoaded)
            {
                return string.Empty;
            }

            MasterCard card = MasterData.Card[CardId];
            return string.Format("カードID:{0} {1}", CardId, card.CardFullName);
        }

        /// <summary>
        /// ビュー名を返す
        /// </summary>
        public override Views.ViewName GetViewName() { return Views.ViewName.FORMATION_PLAYER; }

        /// <summary>
        /// 戻るボタンが押された
        /// </summary>
        public override void OnBack()
        {
            Views.BackView();
        }

        /// <summary>
        /// スキルの設定が変わった
        /// </summary>
        private void OnEditSpSkillContent(SpSkillContent content)
        {
            Debug.Log(string.Format("spskill index:{0} lv:{1}", content.Index, content.Lv));
            int index = content.Index;
            byte lv = content.Lv;
            // lv is a byte, so this matches only 0: the slot's id is cleared to -1 and a level of
            // 0 is stored.
            if (lv <= 0)
            {
                mMatchParam.CurrentTeam.mPlayers[IconIndex].mSkills[index].mID = -1;
            }
            mMatchParam.CurrentTeam.mPlayers[IconIndex].mSkills[index].mLv = lv;
            Reflesh();
        }
        /// <summary>
        /// 持ち味の設定が変わった
        /// </summary>
        private void OnEditSenseContent(SenseContent content)
        {
            int index = content.Index;
            int id = content.ID;
            // Only the id is stored; Reflesh then shows the master name for it.
            mMatchParam.CurrentTeam.mPlayers[IconIndex].mSenses[index].mID = id;
            Reflesh();
        }

        /// <summary>
        /// キラのチェックボックスが押された
        /// </summary>
        public void OnClickCheckBox()
        {
            // The checkbox's own active state is the source of the toggle: turning it on stores 1
            // and off stores 0, matching the Kira == 1 test in Reflesh.
            var flg = !mKiraCheckBox.activeSelf;
            mKiraCheckBox.gameObject.SetActive(flg);
            if (flg)
            {
                Kira = 1;
            }
            else
            {
                Kira = 0;
            }
            Reflesh();
        }

        /// <summary>
        /// 特殊能力セレクトボタンが押された
        /// </summary>
        public void OnClickSpSkill()
        {
            mSpSkillRoot.SetActive(true);
            mSenseRoot.SetActive(false);

            // The selected tab's label turns red and the other tab's label turns white.
            mSpSkillButtonLabel.color = Color.red;
            mSenseButtonLabel.color = Color.white;
        }

        /// <summary>
        /// 持ち味セレクトボタンが押された
        /// </summary>
        public void OnClickSense()
        {
            mSpSkillRoot.SetActive(false);
            mSenseRoot.SetActive(true);

            mSpSkillButtonLabel.color = Color.white;
            mSenseButtonLabel.color = Color.red;
        }
    }
}
