/*
 * Shows one ranking-tier block: a rank badge with its range text, then a cell for each reward in
 * the tier. The type argument selects the golden, silver or normal badge, activates only that one,
 * and writes the rank range into its text. Each reward is placed in a large cell for UNIFORM,
 * EMBLEM and STAMP categories, or a small cell otherwise. The cell Init coroutines run in parallel
 * and are awaited through ParallelPrecess.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Ws;

public class TMRewardElementMainObj : TMObj
{
    public GameObject objRankGolden;
    public GameObject objRankSilver;
    public GameObject objRankNormal;

    public Text textRankGolden;
    public Text textRankSilver;
    public Text textRankNormal;

    public GameObject elementLarge;
    public GameObject elementSmall;
    public GameObject content;
    
    public enum TYPE
    {
        NONE = 0,
        NORMAL,
        SILVER,
        GOLDEN,
    }

    /// <summary>
    /// NONE and any unlisted type fall through to the normal badge.
    /// </summary>
    public IEnumerator Init( TMDataManager.RewardInfo rewardInfo , TYPE type)
    {
        switch ( type)
        {
            case TYPE.GOLDEN:
                objRankGolden.SetActive(true);
                objRankSilver.SetActive(false);
                objRankNormal.SetActive(false);

                textRankGolden.text = GetRankText(rewardInfo.rangeStart, rewardInfo.rangeEnd);
                break;

            case TYPE.SILVER:
                objRankGolden.SetActive(false);
                objRankSilver.SetActive(true);
                objRankNormal.SetActive(false);

                textRankSilver.text = GetRankText(rewardInfo.rangeStart, rewardInfo.rangeEnd);
                break;

            case TYPE.NORMAL:
            default:
                objRankGolden.SetActive(false);
                objRankSilver.SetActive(false);
                objRankNormal.SetActive(true);

                textRankNormal.text = GetRankText(rewardInfo.rangeStart, rewardInfo.rangeEnd);
                break;
        }

        // Cleared so that only this tier's cell coroutines are collected before the wait.
        _parallelProcessList.Clear();
        foreach (var reward in rewardInfo.list)
        {
            GameObject obj = null;
            switch (reward.category1)
            {
                case CSDEF.REWARD.CATE.UNIFORM:
                case CSDEF.REWARD.CATE.EMBLEM:
                case CSDEF.REWARD.CATE.STAMP:
                    obj = (GameObject)Instantiate(elementLarge, content.transform, false);
                    break;

                default:
                    obj = (GameObject)Instantiate(elementSmall, content.transform, false);
                    break;
            }

            // Cells are initialised without a title or got state, so they are never dimmed here.
            _parallelProcessList.Add(StartCoroutine(obj.GetComponent<TMRewardElementItemObj>().Init(reward)));
        }

        yield return ParallelPrecess();
    }

    /// <summary>
    /// Uses the same text format for both ends. Example: 5 to 5 gives a single line, while 4 to 10
    /// gives three lines: the formatted 4, "～", and the formatted 10.
    /// </summary>
    private string GetRankText(uint start, uint end)
    {
        string str = string.Empty;

        if (start == end)
        {
            str = string.Format(TextResources.GetText("TXT_TM__00077"), start);
        }
        else
        {
            str = string.Format(TextResources.GetText("TXT_TM__00077"), start);
            str += "\n～";
            str += "\n" + string.Format(TextResources.GetText("TXT_TM__00077"), end);
        }

        return str;
    }
}
