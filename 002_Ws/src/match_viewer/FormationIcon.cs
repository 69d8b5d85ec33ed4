/*
 * One position marker in the formation display. It shows a small card picture, a level, a total
 * and one extra value, and shows a frame when selected. Pointer down, up and click go to the
 * callbacks the owner set through OnDown, OnUp and OnClick, each receiving the icon itself; unset
 * callbacks are skipped. Lv and Total are read back by parsing their label text, so they must be
 * set before they are read. Etc and CardID share one backing value and one label, so whichever was
 * set last decides both getters and the text (CardID 123 shows "ID:123").
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static CSDEF.CARD;

namespace match_viewer
{
    /// <summary>
    /// フォーメーションの各位置表示オブジェクト
    /// </summary>
    public class FormationIcon : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        /// <summary>カード表示</summary>
        [SerializeField]
        private CardView mCardView;
        /// <summary>選択時のフレーム</summary>
        [SerializeField]
        private GameObject mSelectFrame;
        /// <summary>選手のレベル表示</summary>
        [SerializeField]
        private Text mLvLabel;
        /// <summary>選手のトータル表示</summary>
        [SerializeField]
        private Text mTotalLabel;
        /// <summary>そのほか表示</summary>
        [SerializeField]
        private Text mEtcLabel;

        /// <summary>現在のインデックス</summary>
        private int mIndex;
        /// <summary>現在のそのほかパラメータ</summary>
        private int mEtcParam;

        /// <summary>
        /// 押下時のコールバック処理
        /// </summary>
        private System.Action<FormationIcon> mOnDown;
        /// <summary>
        /// 離した時のコールバック処理
        /// </summary>
        private System.Action<FormationIcon> mOnUp;
        /// <summary>
        /// クリック時のコールバック
        /// </summary>
        private System.Action<FormationIcon> mOnClick;

        /// <summary>現在のインデックス</summary>
        public int Index { get { return mIndex; } set { mIndex = value; } }

        /// <summary>現在のレベル</summary>
        public int Lv { get { return int.Parse(mLvLabel.text); } set { mLvLabel.text = value.ToString(); } }

        /// <summary>現在のトータル表示</summary>
        public int Total { get { return int.Parse(mTotalLabel.text); } set { mTotalLabel.text = value.ToString(); } }

        /// <summary>現在のそのほかパラメータ</summary>
        public int Etc { get { return mEtcParam; } set { mEtcParam = value; mEtcLabel.text = value.ToString(); } }

        /// <summary>現在のカードID</summary>
        public int CardID { get { return mEtcParam; } set { mEtcParam = value; mEtcLabel.text = string.Format("ID:{0}", value); } }

        /// <summary>押下時のコールバック処理</summary>
        public System.Action<FormationIcon> OnDown { get { return mOnDown; } set { mOnDown = value; } }
        /// <summary>離した時のコールバック処理</summary>
        public System.Action<FormationIcon> OnUp { get { return mOnUp; } set { mOnUp = value; } }
        /// <summary>クリック時のコールバック</summary>
        public System.Action<FormationIcon> OnClick { get { return mOnClick; } set { mOnClick = value; } }

        public void LoadIcon(uint cardId, bool isKira)
        {
            // The size is set before SetCard, so the card is drawn at the small size.
            mCardView.SetCardSize(SIZE.SMALL);
            mCardView.SetCard(cardId, isKira, null);
        }

        /// <summary>
        /// 現在の場所が選択されているかを設定する
        /// </summary>
        public void Select(bool flg)
        {
            mSelectFrame.SetActive(flg);
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            if (mOnDown != null)
                mOnDown(this);
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            if (mOnUp != null)
                mOnUp(this);
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (mOnClick != null)
                mOnClick(this);
        }

        /// <summary>
        /// The callbacks are cleared so a destroyed icon keeps no references to its owner's
        /// handlers.
        /// </summary>
        private void OnDestroy()
        {
            mOnDown = null;
            mOnUp = null;
            mOnClick = null;
        }
    }
}
