/*
 * One row in the user list: the label holds the user ID as text, and the check state shows or
 * hides the check label and the background together.
 */
using UnityEngine;
using UnityEngine.UI;

namespace match_repeater
{
    public class UserContent : MonoBehaviour
	{
		[SerializeField] private Text mNameLabel;
		[SerializeField] private Text mCheckBoxLabel;
		[SerializeField] private GameObject mBg;

		private bool mIsCheck;

		/// <summary>
		/// int.Parse throws if the label text is not an integer.
		/// </summary>
		public int ID { get { return int.Parse(mNameLabel.text); } }
		public string Name { get { return mNameLabel.text; } }
		public bool IsCheck { get { return mIsCheck; } }

		public void Set(string name)
		{
			mNameLabel.text = name;
		}

		public void OnClickCheckBox()
		{
			Check(!mIsCheck);
		}

		public void Check(bool flg)
		{
			mIsCheck = flg;
			mCheckBoxLabel.gameObject.SetActive(flg);
			mBg.SetActive(flg);
		}
	}
}
