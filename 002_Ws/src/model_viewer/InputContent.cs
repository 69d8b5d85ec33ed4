/*
 * Cycles through a copied list of integers shown in an input field. The right and left counter
 * buttons step the index with wrap-around, and typing a value that is in the list jumps to it.
 * Every change rewrites the field and then calls the optional callback. Init must run first with a
 * non-empty list, because it reads the first entry at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace model_viewer
{
    public class InputContent : MonoBehaviour
    {
        [SerializeField] private InputField mField;
        [SerializeField] private CounterButton mLeft;
        [SerializeField] private CounterButton mRight;

        private int mIndex = 0;
        private System.Action mOnChanged = null;

        private List<int> mList;


        public int Value
        {
            get
            {
                return mList[mIndex];
            }
        }

        public void Init(List<int> list, System.Action onChanged = null)
        {
            mIndex = 0;
            mList = new List<int>(list);
            mOnChanged = onChanged;
            Change();

            var right = new System.Action(() =>
            {
                mIndex += 1;
                // This wraps to the start: with 3 entries, index 2 becomes 3 % 3 = 0.
                mIndex = mIndex % list.Count;
                Change();
            });
            mRight.SetCallback(right, right);

            var left = new System.Action(() =>
            {
                mIndex -= 1;
                if (mIndex < 0)
                {
                    // With 3 entries, index 0 goes to -1 and then to 2.
                    mIndex += list.Count;
                }
                Change();
            });
            mLeft.SetCallback(left, left);

            mField.onEndEdit.AddListener((string s) =>
            {
                int value = 0;
                // Text that is not an integer or not in the list is ignored, and the field keeps
                // what was typed.
                if (int.TryParse(s, out value) && mList.Contains(value))
                {
                    mIndex = mList.IndexOf(value);
                    Change();
                }
            });
        }
        private void Change()
        {
            mField.text = Value.ToString();

            if (mOnChanged != null)
            {
                mOnChanged();
            }
        }

        private void OnDestroy()
        {
            mField = null;
            mLeft = null;
            mRight = null;
            mOnChanged = null;
        }
    }
}
