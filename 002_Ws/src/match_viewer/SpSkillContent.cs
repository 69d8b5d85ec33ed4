/*
 * Shows one special skill's ID and name and lets the user edit its level, reporting accepted level
 * edits to the callback given to Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace match_viewer
{
    /// <summary>
    /// SpSkillContent.
    /// </summary>
    public class SpSkillContent : MonoBehaviour
    {
        [SerializeField]
        private Text mTitleLabel;

        [SerializeField]
        private Text mIDLabel;

        [SerializeField]
        private Text mNameLabel;

        [SerializeField]
        private InputField mLvInput;

        private int mIndex;

        private byte mLv;

        private Action<SpSkillContent> mEditEndCallback;

        /// <summary>
        /// Index.
        /// </summary>
        public int Index { get { return mIndex; } }

        /// <summary>
        /// ID.
        /// </summary>
        public int ID
        {
            // The ID lives only in the label text; int.Parse throws FormatException if the label
            // does not hold a number.
            get { return int.Parse(mIDLabel.text); }
            set { mIDLabel.text = value.ToString(); }
        }

        /// <summary>
        /// Name.
        /// </summary>
        public string Name
        {
            get { return mNameLabel.text; }
            set { mNameLabel.text = value; }
        }

        /// <summary>
        /// Lv.
        /// </summary>
        public byte Lv
        {
            get { return mLv; }
            set
            {
                mLv = value;
                mLvInput.text = value.ToString();
            }
        }

        /// <summary>
        /// Init.
        /// </summary>
        /// <param name="index">Index.</param>
        public void Init(int index, Action<SpSkillContent> editEndCallback)
        {
            mIndex = index;
            mEditEndCallback = editEndCallback;

            mTitleLabel.text = "スキル" + (index + 1);
        }

        private void Start()
        {
            // The listener is added in Start, not Init, so edits are only handled once the
            // component has started.
            mLvInput.onEndEdit.AddListener((string text) =>
            {
                byte data = 0;
                // byte.TryParse rejects negatives, values over 255 and non-numbers; these leave
                // mLv unchanged and skip the callback.
                if (byte.TryParse(text, out data))
                {
                    // Parsed values are clamped to 0..3, e.g. "7" becomes 3.
                    mLv = (byte)Mathf.Clamp(data, 0, 3);
                    if (mEditEndCallback != null) { mEditEndCallback(this); }
                }

                // The field is always rewritten with the stored level, so rejected or clamped
                // input is replaced.
                mLvInput.text = mLv.ToString();
            }
            );
        }
    }
}
