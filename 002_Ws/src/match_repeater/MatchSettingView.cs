/*
 * Edits the MatchSetting id used by the repeater and shows four of that setting's on/off flags as
 * "1" or "0".
 */
using UnityEngine;
using Ws;
using System.Linq;
using UnityEngine.UI;

namespace match_repeater
{
	public class MatchSettingView : ViewBase
	{
		[SerializeField]
		InputField mMatchSettingIDInput;
		[SerializeField]
		Text mPkMatchOnLabel;
		[SerializeField]
		Text mRedCardOnLabel;
		[SerializeField]
		Text mInjuryOnLabel;
		[SerializeField]
		Text mMemberChangeOnLabel;
		MatchRepeaterParam mSharedParam;
		bool isInitialized = false;
		void Start()
		{
			mSharedParam = MatchRepeaterParam.Instance;

			// A typed value is kept only if it parses, is a key of the MatchSetting master data
			// and is not negative. Otherwise the field is reset to the current id.
			mMatchSettingIDInput.onEndEdit.AddListener((text) =>
			{
				var value = 0;
				var isExtract = int.TryParse(text, out value);
				var isExist = MasterData.MatchSetting.GetKeys().Any(id => id == value);
				if (isExtract && isExist && value >= 0)
				{
					mSharedParam.mMatchSettingID = value;
					Reflesh();
				}
				else
				{
					//値が以下だったらもとの値に戻す
					mMatchSettingIDInput.text = mSharedParam.mMatchSettingID.ToString();
				}
			});

			// OnChange does nothing until this flag is set, since the shared parameters are read
			// only in Start.
			isInitialized = true;
			OnChange();
		}

		public override void OnChange()
		{
			if (!isInitialized)
			{
				return;
			}
			Reflesh();
		}

		void Reflesh()
		{
			var id = mSharedParam.mMatchSettingID;
			// Ids of 0 and below show every flag as 0 without a master lookup.
			if (id > 0)
			{
				mPkMatchOnLabel.text = MasterData.MatchSetting[id].PkMatchOn ? "1" : "0";
				mRedCardOnLabel.text = MasterData.MatchSetting[id].RedYellowCardOn ? "1" : "0";
				mInjuryOnLabel.text = MasterData.MatchSetting[id].InjuryOn ? "1" : "0";
				mMemberChangeOnLabel.text = MasterData.MatchSetting[id].MemberChangeOn ? "1" : "0";
			}
			else
			{
				mPkMatchOnLabel.text = "0";
				mRedCardOnLabel.text = "0";
				mInjuryOnLabel.text = "0";
				mMemberChangeOnLabel.text = "0";
			}
		}

		public override Views.ViewName GetViewName()
		{
			return Views.ViewName.MATCH_SETTING;
		}
		public override string GetHeaderText()
		{
			return "MatchSettingID設定";
		}

		public override void OnBack()
		{
			// Back returns to user setting.
			Views.ChangeView(Views.ViewName.USER_SETTING);
		}
	}
}
