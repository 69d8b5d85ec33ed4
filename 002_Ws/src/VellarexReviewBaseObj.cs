/*
 * Debug buttons for the review prompt. They add one to ReviewManager's count, show the prompt
 * unless it is busy, and reset either all local data or only the review date through
 * SRLocalDataManager. Init only waits one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Review;
using Ws;

public class VellarexReviewBaseObj : MonoBehaviour
{
    public IEnumerator Init()
    {
        yield return null;
    }

    public void OnClickAddCnt()
    {
        SingletonMonoBehaviour<ReviewManager>.Instance.AddCnt(1);
    }

    public void OnClickShow()
    {
        if(SingletonMonoBehaviour<ReviewManager>.Instance.IsBusy()) return;
        SingletonMonoBehaviour<ReviewManager>.Instance.Show();
    }

    public void OnClickResetALL()
    {
        SRLocalDataManager.GetInstance().ResetAll();
    }

    public void OnClickResetDate()
    {
        SRLocalDataManager.GetInstance().ResetDateReview();
    }
}
