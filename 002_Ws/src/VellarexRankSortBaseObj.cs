/*
 * Runs a fixed competition-style ranking test. Init stores the back callback, then ranks eleven
 * fixed scores, keyed 0 to 10, from highest to lowest. It logs each key's rank as an error-level
 * line. Ties share a rank and the next distinct score skips past them, so 10000, 5000, 5000 and
 * 1000 get ranks 1, 2, 2 and 4.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Net = Ws.Net;

/// <summary>
/// TM順位決定戦・TM達成率ランキング
/// /modules3/64_tm_scene/TMPlayerRankSortingManager.cs
/// </summary>
public class VellarexRankSortBaseObj : MonoBehaviour
{
    private Action _callback;

    public IEnumerator Init(Action callback)
    {
        _callback = callback;

        List<uint> rankEpList = new List<uint>();

        for (int cnt = 0; cnt <= 10; cnt++)
        {
            rankEpList.Add(0);
        }

        Dictionary<int, uint> epRankListTmp = new Dictionary<int, uint>()
        {
            {0, 1000}, {1, 0}, {2, 0}, {3, 10000}, {4, 0}, {5, 0}, {6, 5000}, {7, 0}, {8, 5000}, {9, 0}, {10, 0}
        };

        var epRankList = epRankListTmp.OrderByDescending(x => x.Value);

        uint rank = 0;
        uint rankSameCnt = 0;
        uint epPrev = 0;

        foreach (var rankData in epRankList)
        {
            // epPrev starts at 0, so a score of 0 at the head of the order would take rank 0. Here
            // the seven trailing zeros all get rank 5.
            if (epPrev == rankData.Value)
            {
                rankEpList[rankData.Key] = rank;
                rankSameCnt++;
                continue;
            }

            rank = rank + (1 + rankSameCnt);
            rankEpList[rankData.Key] = rank;

            epPrev = rankData.Value;
            rankSameCnt = 0;
        }

        foreach (var ess in rankEpList)
        {
            Debug.LogError(ess.ToString());
        }

        yield return 0;


    }

    public void OnClickback()
    {
        _callback();
    }
}
