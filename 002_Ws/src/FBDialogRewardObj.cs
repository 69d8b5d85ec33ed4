/*
 * A dialog listing the first-meeting rewards together with progress toward them. OpenPreProcess
 * destroys the rows from the last opening, computes the current count as the maximum minus the
 * remaining bonus count, and shows or hides the mask depending on whether the next count carries a
 * bonus. It then reactivates the row template. OpenPostProcess clones the template once per
 * reward, starts each row's Init without waiting for it, and deactivates the template again. The
 * OK button and the back key share one guarded close path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.WorkData;

public class FBDialogRewardObj : DialogBase
{
    [SerializeField]
    GameObject _ObjContent = default;

    [SerializeField]
    GameObject _ObjElement = default;

    [SerializeField]
    Text _TextNumBonusNow = default;

    [SerializeField]
    Text _TextNumBonusTotal = default;

    [SerializeField]
    GameObject _ObjMask = default;       // 「次回ボーナスまで」を隠す

    /// <summary>
    /// Reset on each opening, so the dialog can be closed only once per opening.
    /// </summary>
    bool _IsClick = false;

    /// <summary>
    /// Rows cloned in OpenPostProcess; they are destroyed at the start of the next opening.
    /// </summary>
    List<GameObject> _Elements = new List<GameObject>();

    public override IEnumerator Init()
    {
        yield return base.Init();
        _ObjElement.GetComponent<FBDialogRewardElementObj>().SetDisp(false);
        _ObjElement.SetActive(false);
    }

    public override void OpenPreProcess()
    {
        _IsClick = false;

        if (_Elements.Count > 0)
        {
            foreach (var element in _Elements)
            {
                // Destroyed immediately, so the old rows are gone before the new clones are added
                // under the same content object.
                DestroyImmediate(element);
            }
            _Elements.Clear();
        }

        // The current count is the maximum minus the remaining count, clamped at 0; for example, a
        // maximum of 10 with 3 remaining gives 7, and the next count is 8.
        var numBonusNow = (FBDataManager.GetRewardsNumMax() > Work.Mode.Fm.RemainFirstMeetingBonusNum) ? FBDataManager.GetRewardsNumMax() - Work.Mode.Fm.RemainFirstMeetingBonusNum : 0;
        var numBonusNext = numBonusNow + 1;
        _TextNumBonusNow.text = numBonusNow.ToString();
        _TextNumBonusTotal.text = "/" + FBDataManager.GetRewardsNumMax().ToString();

        // 初回対戦で配布されるボーナスを設定する
        List<Ws.MasterReward> list = FBDataManager.GetRewards();
        uint bonusNum = 0;
        foreach (var data in list)
        {
            // Takes the first reward whose range contains the next count; if none matches, or it
            // has a RewardNum of 0, bonusNum stays 0 and the mask is shown.
            if(data.RewardRangeStart <= numBonusNext && numBonusNext <= data.RewardRangeEnd)
            {
                bonusNum = data.RewardNum;
                break;
            }
        }
        // 「次回ボーナスまで」を表示
        if (bonusNum > 0)
        {
            _ObjMask.SetActive(false);
        }
        else
        {
            _ObjMask.SetActive(true);
        }

        _ObjElement.GetComponent<FBDialogRewardElementObj>().SetDisp(false);
        // The template has to be active here because OpenPostProcess clones it, and Instantiate
        // copies the active state, so the clones start out active.
        _ObjElement.SetActive(true);

        base.OpenPreProcess();
    }

    public override IEnumerator OpenPostProcess()
    {
        yield return base.OpenPostProcess();

        var numBonusNow = (FBDataManager.GetRewardsNumMax() > Work.Mode.Fm.RemainFirstMeetingBonusNum) ? FBDataManager.GetRewardsNumMax() - Work.Mode.Fm.RemainFirstMeetingBonusNum : 0;
        var numBonusNext = numBonusNow + 1;
        List<Ws.MasterReward> list = FBDataManager.GetRewards();

        foreach (var data in list)
        {
            var obj = Instantiate(_ObjElement, _ObjContent.transform, false);
            // Rows fill in whenever their icons finish loading. A row is greyed out when its range
            // end is below the next count; for example, with next count 8, range 1–7 is grey and
            // range 8–10 is not.
            StartCoroutine(obj.GetComponent<FBDialogRewardElementObj>().Init(data, (data.RewardRangeEnd < numBonusNext) ? true : false));
            _Elements.Add(obj);
        }

        _ObjElement.SetActive(false);
	}

	public void OnClickButtonOK()
	{
		// Later clicks, and back presses that route here, are ignored until the dialog is opened
		// again.
		if(_IsClick == false)
		{
			_IsClick = true;
			USnd.AudioManager.Play(SoundManager.SE_CANCEL);
			StartCoroutine(Close(true));
		}
	}

	protected override void OnBackKey()
	{
		OnClickButtonOK();
	}
}
