/*
 * Edits the current team's two plan values, offensive and aggressive, through two input fields
 * that are each limited to 0–10. Start labels the fields with their range and hooks onEndEdit
 * handlers that parse, clamp and store the value in MatchParam.CurrentTeam, then fills the fields
 * from the stored values. OnChange refreshes the fields whenever the view is switched to, so they
 * follow side changes made elsewhere.
 */
using Ws;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace match_viewer
{
    /// <summary>
    /// 交代プラン選択ビュー
    /// 交代人数のプランを入力する
    /// </summary>
    public class PlanView : ViewBase
    {
        [SerializeField]
        private Text mOffensiveLabel;
        [SerializeField]
        private InputField mOffensiveInput;
        [SerializeField]
        private Text mAggressiveLabel;
        [SerializeField]
        private InputField mAggressiveInput;
        
        /// <summary>
        /// False until Start has looked up MatchParam and hooked the inputs; OnChange is skipped
        /// until then.
        /// </summary>
        private bool mIsLoaded = false;
        // 攻撃意識
        private readonly int CHANGE_PLAN_OFFENSIVE_MIN = 0;
        private readonly int CHANGE_PLAN_OFFENSIVE_MAX = 10;
        // 積極性
        private readonly int CHANGE_PLAN_AGGRESSIVE_MIN = 0;
        private readonly int CHANGE_PLAN_AGGRESSIVE_MAX = 10;

        private MatchParam mMatchParam;

        /// <summary>
        /// ロード処理
        /// </summary>
        void Start()
        {
            mMatchParam = MatchParam.Instance;

            // コールバック設定
            mOffensiveLabel.text = string.Format("攻撃意識({0}～{1})", CHANGE_PLAN_OFFENSIVE_MIN, CHANGE_PLAN_OFFENSIVE_MAX);
            // The midpoint, (0 + 10) / 2 = 5, is only a placeholder: Reflesh at the end of Start
            // replaces it with the stored value.
            mOffensiveInput.text = ((CHANGE_PLAN_OFFENSIVE_MIN + CHANGE_PLAN_OFFENSIVE_MAX) / 2).ToString();
            mOffensiveInput.onEndEdit.AddListener((text) =>
            {
                ushort result = 0;
                // Text that is not a whole number in ushort range, such as "-1" or "abc", fails
                // parsing, and the field is reset to the stored value.
                if (ushort.TryParse(text, out result))
                {
                    // Parsed values are clamped before storing; for example, 25 is stored as 10.
                    result = (ushort)Mathf.Clamp(result, CHANGE_PLAN_OFFENSIVE_MIN, CHANGE_PLAN_OFFENSIVE_MAX);
                    SetOffensive(0, result);
                }
                else
                {
                    mOffensiveInput.text = GetOffensive(0).ToString();
                }
            });
            mAggressiveLabel.text = string.Format("積極性({0}～{1})", CHANGE_PLAN_AGGRESSIVE_MIN, CHANGE_PLAN_AGGRESSIVE_MAX);
            mAggressiveInput.text = ((CHANGE_PLAN_AGGRESSIVE_MIN + CHANGE_PLAN_AGGRESSIVE_MAX) / 2).ToString();
            mAggressiveInput.onEndEdit.AddListener((text) =>
            {
                ushort result = 0;
                if (ushort.TryParse(text, out result))
                {
                    // Same clamp as the offensive field; 0 through 10 are stored unchanged.
                    result = (ushort)Mathf.Clamp(result, CHANGE_PLAN_AGGRESSIVE_MIN, CHANGE_PLAN_AGGRESSIVE_MAX);
                    SetAggressive(0, result);
                }
                else
                {
                    mAggressiveInput.text = GetAggressive(0).ToString();
                }
            });

            mIsLoaded = true;
            Reflesh();
        }

        /// <summary>
        /// Reads from whichever team MatchParam currently selects.
        /// </summary>
        private ushort GetOffensive(int side)
        {
            return mMatchParam.CurrentTeam.mPlanOffensive;
        }

        private void SetOffensive(int side, ushort val)
        {
            mMatchParam.CurrentTeam.mPlanOffensive = val;
        }

        private ushort GetAggressive(int side)
        {
            return mMatchParam.CurrentTeam.mPlanAggressive;
        }

        private void SetAggressive(int side, ushort val)
        {
            mMatchParam.CurrentTeam.mPlanAggressive= val;
        }

        /// <summary>
        /// ビュー名を返す
        /// </summary>
        public override string GetHeaderText() { return "交代プラン選択"; }

        /// <summary>
        /// ビュー名を返す
        /// </summary>
        public override Views.ViewName GetViewName() { return Views.ViewName.FORMATION_PLAN; }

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
            // Both fields show the stored values, overwriting any text still left in them.
            mOffensiveInput.text = GetOffensive(0).ToString();
            mAggressiveInput.text = GetAggressive(0).ToString();
        }

        /// <summary>
        /// 戻るボタンが押された
        /// </summary>
        public override void OnBack()
        {
            Views.BackView();
        }
    }
}
