/*
 * Builds the scrolling list of EP high-score rewards and scrolls it to the rows the player has
 * reached. The player's best EP high scores are summed into one total. The reward tiers are
 * reversed, and one elementMain copy is added under contentMain for each reward in each tier. Each
 * row gets the tier's rangeStart as its title on the tier's first row only, and is marked as got
 * when the total reaches that rangeStart. The row Init coroutines run in parallel, and layout
 * sizes are read only after they finish.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Ws;

public class TMRewardEPObj : TMObj , System.IDisposable
{
    public GameObject elementMain;
    public GameObject contentMain;
    public GameObject ScrollView;

    List<GameObject> listElementMain = new List<GameObject>();

    public IEnumerator Init()
    {
        _parallelProcessList.Clear();

        // A uint sum, so an unusually large total would wrap around.
        uint bestEpHighScore = 0;
        foreach (var work in TMDataManager.work.User.BestEpHiScores)
        {
            bestEpHighScore += work.Value;
        }

        List<TMDataManager.RewardInfo> listReward = TMDataManager.GetRewardEPHighScore();
        // Reverse works in place on the list returned by GetRewardEPHighScore.
        listReward.Reverse();

        int index = 0;
        int indexNow = 0;
        string title = string.Empty;
        foreach (var info in listReward)
        {
            index = 0;
            foreach (var reward in info.list)
            {
                GameObject obj = (GameObject)GameObject.Instantiate(elementMain, contentMain.transform, false);

                title = (index == 0) ? info.rangeStart.ToString() : string.Empty;
                // The got state is decided per tier, so every row of a reached tier is dimmed.
                bool isGet = (bestEpHighScore >= info.rangeStart) ? true : false;

                _parallelProcessList.Add(StartCoroutine(obj.GetComponent<TMRewardElementItemObj>().Init(reward, title, isGet)));
                
                listElementMain.Add(obj);

                index++;

                if (isGet)
                {
                    // indexNow counts reached rows, not reached tiers; a reached tier with three
                    // rewards adds 3.
                    indexNow++;
                }
            }
        }

        yield return ParallelPrecess();


        //
        // スクロールポジション設定
        //
        float anchoredPosYInit = contentMain.GetComponent<RectTransform>().sizeDelta.y - ScrollView.GetComponent<RectTransform>().rect.size.y;
        float anchoredPosYDelta = 0f;

        if (indexNow > 0)
        {
            // Moves back by one row height plus one spacing for each reached row after the first.
            // Example: content 1000 and viewport 400 give 600; indexNow 3, row height 100 and
            // spacing 10 give a delta of 220, so the position is 380.
            anchoredPosYDelta = (indexNow - 1) * elementMain.GetComponent<RectTransform>().sizeDelta.y;
            VerticalLayoutGroup layOut = contentMain.GetComponent<VerticalLayoutGroup>();
            if (layOut)
            {
                anchoredPosYDelta += (indexNow - 1) * layOut.spacing;
            }
        }

        // A negative result, for example when the content is shorter than the viewport, is clamped
        // to 0.
        contentMain.GetComponent<RectTransform>().anchoredPosition = new Vector2(contentMain.GetComponent<RectTransform>().anchoredPosition.x, (anchoredPosYInit - anchoredPosYDelta) > 0 ? (anchoredPosYInit - anchoredPosYDelta) : 0);
    }

    public void Dispose()
    {

    }
}
