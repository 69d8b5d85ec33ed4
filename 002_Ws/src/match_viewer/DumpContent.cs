/*
 * One row in the dump file list. Set fills the label, the origin flag and the click callback.
 * OnClickCheckBox passes the row itself to that callback, and Check shows or hides the check mark
 * together with the background.
 */
using UnityEngine;
using UnityEngine.UI;

namespace match_viewer
{
    public class DumpContent : MonoBehaviour
    {
        [SerializeField]
        private Text mNameLabel;
        [SerializeField]
        private Text mCheckBoxLabel;
        [SerializeField]
        private GameObject mBg;

        /// <summary>現在元データかどうか</summary>
        private bool mIsOrigin;
        /// <summary>クリック時のコールバック</summary>
        private System.Action<DumpContent> mOnClickCallback;

        /// <summary>
        /// Name reads back the label text, so it is whatever string was last passed to Set.
        /// </summary>
        public string Name { get { return mNameLabel.text; } }

        public bool IsOrigin { get { return mIsOrigin; } }

        public void Set(string name, bool isOrigin, System.Action<DumpContent> callback = null)
        {
            mNameLabel.text = name;
            mIsOrigin = isOrigin;
            mOnClickCallback = callback;
        }

        public void OnClickCheckBox()
        {
            if (mOnClickCallback != null)
                mOnClickCallback(this);
        }

        public void Check(bool flg)
        {
            mCheckBoxLabel.gameObject.SetActive(flg);
            mBg.SetActive(flg);
        }

        private void OnDestroy()
        {
            mOnClickCallback = null;
        }
    }
}
