/*
 * A single row of the reward dialog. Init hides the row, fills in the range and the reward name,
 * waits for the icon to load asynchronously, greys everything out when the reward's range is
 * already passed, and then shows the row. Visibility is switched through the CanvasGroup alpha
 * only.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws.WorkData;

public class FBDialogRewardElementObj : MonoBehaviour
{
    [SerializeField]
    CanvasGroup _CanvasGroup = default;

    [SerializeField]
    Text _TextRange = default;

    [SerializeField]
    Text _TextItem = default;

    [SerializeField]
    Image _ImageItem = default;

    public IEnumerator Init(Ws.MasterReward reward, bool isCleared)
    {
        // Kept hidden until the icon has loaded, so a half-filled row is never visible.
        SetDisp(false);

        // The range start and end are the two format arguments for the localized template.
        _TextRange.text = string.Format(Ws.TextResources.GetText(FBDataManager.TXT_FB__00063), reward.RewardRangeStart, reward.RewardRangeEnd);

        WSCCommon common = new WSCCommon();
        _TextItem.text = common.GetRewardName(reward.RewardCat1Id, reward.RewardCat2Id, reward.RewardCat3Id, reward.RewardNum);
        Sprite sprite = null;
        // Yields until the icon coroutine finishes; if the callback never fires, the sprite stays
        // null.
        yield return common.GetRewardIcon(this.gameObject, reward.RewardCat1Id, reward.RewardCat2Id, reward.RewardCat3Id, tex => { sprite = tex; });
        _ImageItem.sprite = sprite;

        // 対戦回数が報酬の範囲を超えているのであれば色付け
        if (isCleared == true)
        {
            _TextRange.color = Color.gray;
            _TextItem.color = Color.gray;
            _ImageItem.color = Color.gray;
        }
        SetDisp(true);
    }

    public void SetDisp(bool isDisp)
    {
        if (isDisp == true)
        {
            // Only alpha changes here; the object's active state is not touched.
            _CanvasGroup.alpha = 1;
        }
        else
        {
            _CanvasGroup.alpha = 0;
        }
    }
}
