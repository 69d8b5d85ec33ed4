/*
 * Edits one sense ID through an input field and reports each finished edit to the callback given
 * to Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace match_viewer
{
    /// <summary>
    /// SenseContent.
    /// </summary>
    public class SenseContent : MonoBehaviour
    {
        [SerializeField]
        private Text mTitleLabel;

        [SerializeField]
        private InputField mIDInput;

        [SerializeField]
        private Text mNameLabel;

        private int mIndex;

        private Action<SenseContent> mEditEndCallback;

        /// <summary>
        /// Index.
        /// </summary>
        public int Index { get { return mIndex; } }

        private int mID;
        /// <summary>
        /// ID.
        /// </summary>
        public int ID
        {
            get { return mID; }
            set
            {
                // Writing through the setter also updates the input field's text; the edit handler
                // writes mID directly instead.
                mIDInput.text = value.ToString();
                mID = value;
            }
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
        /// Init.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="editEndCallback">Edit end callback.</param>
        public void Init(int index, Action<SenseContent> editEndCallback)
        {
            mIndex = index;
            mEditEndCallback = editEndCallback;

            // The title shows the one-based slot number, e.g. index 0 gives "センス1".
            mTitleLabel.text = "センス" + (index + 1);

            // Each call to Init adds another listener, so calling Init twice runs the handler
            // twice per edit.
            mIDInput.onEndEdit.AddListener((string text) =>
            {
                int data = 0;
                // A parsed integer is kept as typed; unparsable text is replaced by the last valid
                // ID through the setter.
                if (int.TryParse(text, out data))
                {
                    mID = data;
                }
                else
                {
                    ID = mID;
                }

                // The callback runs after every finished edit, whether or not the text parsed.
                if (mEditEndCallback != null) { mEditEndCallback(this); }
            }
            );
        }

        private void Start()
        {

        }

        private void OnDestroy()
        {
            mEditEndCallback = null;
        }
    }
}
