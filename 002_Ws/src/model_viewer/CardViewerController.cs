/*
 * Card viewer screen: Start lists every card id from the master, then the buttons pick one of the
 * views to show and send it the chosen card. mIsBusy is set while the shown view loads a card and
 * is cleared by its callback, so view switches, back and new loads are ignored until it clears.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

namespace model_viewer
{
    /// <summary>
    /// カード表示管理コントローラ
    /// </summary>
    public class CardViewerController : ViewControllerBase
    {
        // カードの表示 (3D/各サイズ/モデル)
        [SerializeField]
        ViewBase[] mViews = new ViewBase[0];

        // マスタ大元リスト
        private System.Collections.Generic.List<int> mCardMasterList;

        [SerializeField]
        private InputContent mCardContent = default(InputContent);  // カードID

        // 現在設定しているカード情報
        private CardParam mParam;

        private int mViewIndex = 0;
        private bool mIsBusy = false;

        /// <summary>
        /// Set at the end of Start, so an OnEnable that comes before then does not apply a view
        /// while there is no card list yet.
        /// </summary>
        private bool mIsInitialized;

        /// <summary>
        /// 有効化時
        /// </summary>
        private void OnEnable()
        {
            if (!mIsInitialized) { return; }

            ApplyView();
        }

        /// <summary>
        /// 起動時
        /// </summary>
        private IEnumerator Start()
        {
            // Waits one frame, as the uniform viewer does, before reading master data.
            yield return null;

            // マスターリストを作成
            mCardMasterList = Ws.MasterData.Card.Select((card) => { return card.Id; }).ToList();

            mParam = new CardParam();
            // Shows the first master card by default; an empty card master makes this index throw.
            mParam.cardId = mCardMasterList[0];
            mParam.isHigh = false;

            mCardContent.Init(mCardMasterList, null);

            ShowView();
            ApplyView();

            mIsInitialized = true;
        }

        /// <summary>
        /// 表示を切り替える
        /// </summary>
        /// <param name="index"></param>
        public void OnClickView(int index)
        {
            if (mIsBusy) { return; }

            mViewIndex = index;
            ShowView();
            ApplyView();
        }

        /// <summary>
        /// ハイ/ロー切り替え
        /// </summary>
        /// <param name="text"></param>
        public void OnClickHighLow(Text text)
        {
            mParam.isHigh = !mParam.isHigh;

            // Red marks the high setting. The flag is flipped here and reaches the view through
            // mParam on the next load.
            text.color = mParam.isHigh ? Color.red : Color.white;

            ApplyView();
        }

        public void OnClickBack()
        {
            if (mIsBusy) { return; }

            // Each view, shown or hidden, gets OnViewerEnd before the screen leaves.
            foreach (var view in mViews)
            {
                view.OnViewerEnd();
            }
            OnBack();
        }

        /// <summary>
        /// カード表示に反映するボタンを押したとき
        /// </summary>
        public void OnClickApply()
        {
            ApplyView();
        }

        /// <summary>
        /// 選んだViewだけを表示する
        /// </summary>
        private void ShowView()
        {
            for (int i = 0; i < mViews.Length; ++i)
            {
                mViews[i].gameObject.SetActive(i == mViewIndex);
            }
        }

        /// <summary>
        /// カードの表示を反映する (Viewは前回と同じカードなら読み直さない: CardParam.IsChange)
        /// </summary>
        public void ApplyView()
        {
            if (mIsBusy) { return; }
            mIsBusy = true;

            // The card id is read from the input each time, so a typed id takes effect on apply.
            mParam.cardId = mCardContent.Value;

            // Only the shown view loads, and the busy flag clears in its callback whenever that
            // arrives.
            mViews[mViewIndex].OnChangeCard(mParam, (CardParam loaded) =>
            {
                mIsBusy = false;
            });
        }
    }
}
