/*
 * Builds the follower reward list: one normal-badge tier block for each entry from
 * GetRewardFollower. Blocks are created under this object and their Init coroutines run in
 * parallel. During the loop, the highest rangeEnd and the option of a tier's first reward are
 * tracked and later used in the notice text. After the wait, every block is moved under
 * contentMain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Ws;

public class TMRewardGiftObj : TMObj , System.IDisposable
{
    public GameObject elementMain;
    public GameObject contentMain;

    public Text textNotice;

    List<GameObject> listElementMain = new List<GameObject>();
    
    public IEnumerator Init()
    {
        _parallelProcessList.Clear();

        List<TMDataManager.RewardInfo> listReward = TMDataManager.GetRewardFollower();

        int index = 0;
        uint rankMax = 0;
        uint ptMin = 0;
        foreach ( var info in listReward)
        {
            // Overwritten for each tier, so it ends up holding the last tier's first-reward
            // option. Every tier's list must have at least one entry.
            ptMin = info.list[0].option;
            // Compared as int for Mathf.Max. Example: rangeEnd values of 10, 50 and 30 leave
            // rankMax at 50.
            rankMax = (uint)Mathf.Max((int)info.rangeEnd, (int)rankMax);

            GameObject obj = (GameObject)GameObject.Instantiate(elementMain, this.gameObject.transform, false);

            _parallelProcessList.Add(StartCoroutine(obj.GetComponent<TMRewardElementMainObj>().Init(info, TMRewardElementMainObj.TYPE.NORMAL)));

            listElementMain.Add(obj);

            index++;
        }

        yield return ParallelPrecess();

        // With no tiers, both numbers passed to the format are 0.
        textNotice.text = string.Format(TextResources.GetText("TXT_TM__00222"),
            rankMax,
            ptMin);

        foreach (var obj in listElementMain)
        {
            // The blocks are reparented only after their Init coroutines finish.
            obj.transform.SetParent(contentMain.transform);
        }
    }

    public void Dispose()
    {

    }
}
