/*
 * Shows one notification banner at a time, built from the "CommonPush" prefab in Resources and
 * parented under the "CvOverlap" object. Show plays a sound, sets the marquee text, slides the
 * banner in and later out with iTween, and schedules OnClose through PushManager. The static
 * CommonPushObject is shared by all calls, and while it exists any further Show call returns
 * without doing anything.
 */
using System;
using UnityEngine;
using Ws;
using USnd;

public class CommonPush : MonoBehaviour {
    /// <summary>
    /// Holds the live banner. Unity's overloaded null check makes it read as empty once the object
    /// has been destroyed.
    /// </summary>
    protected static GameObject CommonPushObject = null;

    public CommonPush() {
    }

    public static void Show(string message, float seconds = 5) {
        if(CheckEnable()) {
            return;
        }

        GameObject parent = GameObject.Find("CvOverlap");

        UnityEngine.Object uobject = UnityEngine.Resources.Load("CommonPush", typeof(GameObject));
        if(uobject == null) {
            return;
        }

        CommonPushObject = Instantiate(uobject) as GameObject;
        if(CommonPushObject == null) {
            return;
        }

        CommonPushObject.SetActive(true);
        CommonPushObject.transform.SetParent(parent.transform, false);

        AudioManager.Play(SoundManager.SE_NOTIFICATION);

        GameObject ImageBg = CommonPushObject.transform.FindChild("ImageBg").gameObject;
        GameObject MarqueeObj = ImageBg.transform.FindChild("Marquee").gameObject;
        MarqueeObj.GetComponent<Marquee>().SetText(message);
        float marqueeTime = MarqueeObj.GetComponent<Marquee>().GetMarqueeTime();
        // The banner stays for the longer of the requested time and the marquee's scroll time. For
        // example, with seconds 5 and a marquee time of 7, it stays 7 seconds.
        seconds = marqueeTime > seconds ? marqueeTime : seconds;

        iTween.MoveTo(CommonPushObject, iTween.Hash("y", 97, "time", 0.3, "easeType", "easeOutQuad"));
        // Starts 0.3 s before the close so the slide-out ends just as OnClose destroys the banner.
        iTween.MoveTo(CommonPushObject, iTween.Hash("y", 103, "time", 0.3, "delay", seconds - 0.3f, "easeType", "easeOutQuad"));

        PushManager.CallWaitForSeconds(seconds, () => { OnClose(); });
    }

    private static System.Collections.IEnumerator closeAction(float value) {
        if(value > 0) {
            yield return new WaitForSeconds(value);
        }
        OnClose();
    }

    public static bool CheckEnable() {
        if(CommonPushObject) {
            return true;
        } else {
            return false;
        }
    }

    public static void OnClose() {
        if(CommonPushObject != null) {
            onDestroy();
        }
    }

    public static void onDestroy() {
        Destroy(CommonPushObject);
    }
    
}
