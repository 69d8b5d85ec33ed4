/*
 * Drives the left/right challenge comparison animation on the match screen. Init is a coroutine
 * that writes both challenges' values into the text fields and hides the left-side texts and both
 * full-BP texts. It then loads an LWF animation under the lwf object and waits until the load
 * callback delivers it before deactivating that object. Events raised by the animation reveal the
 * hidden texts and start the right-side tween, and its postLoad event picks the frames of the
 * stamp, misanga and fullpower movies from the same challenge data. PlayLWF reactivates the
 * object, so it is meant to follow a finished Init.
 */
using LWF;
using Ws;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class LWFMatchScreenVsChallenge : MonoBehaviour
{
    /// <summary>
    /// Holds the RectTransform the animation is created under; it stays inactive between the end of
    /// Init and the call to PlayLWF.
    /// </summary>
    public GameObject lwf;

    public Text         textFullBpL         = null;
    public Text         textFullBpR         = null;
    public Text         textNameL           = null;
    public Text         textNameR           = null;
    public Text         textContentL        = null;
    public Text         textContentR        = null;
    public Text         textApL             = null;
    public Text         textApR             = null;
    public Text         textApLItem         = null;
    public Text         textApRItem         = null;
    public TweenManager tweenManagerR       = null;

    /// <summary>
    /// Set only inside the load callback; Init polls it for null to know that loading has finished.
    /// </summary>
    private LWFObject _lwf = null;

    public IEnumerator Init(MatchDataManager.VsChallenge challengeL, MatchDataManager.VsChallenge challengeR)
    {
        // A full BP of 1 or less leaves the text empty; the same test later picks the fullpower
        // frame, so text and frame stay consistent.
        textFullBpL.text = challengeL.fullBp > 1 ? challengeL.fullBp.ToString() : string.Empty;
        textFullBpR.text = challengeR.fullBp > 1 ? challengeR.fullBp.ToString() : string.Empty;
        textNameL.text = TextResources.GetText("TXT_VM__00048");
        textNameR.text = TextResources.GetText("TXT_VM__00049");
        // The master-data Name serves as a format string with NormaValue as its argument, so a {0}
        // placeholder in the name receives the target value.
        textContentL.text = string.Format(MasterData.VsChallenge[challengeL.id].Name, MasterData.VsChallenge[challengeL.id].NormaValue);
        textContentR.text = string.Format(MasterData.VsChallenge[challengeR.id].Name, MasterData.VsChallenge[challengeR.id].NormaValue);
        // Each side fills exactly one of its two AP texts and blanks the other, depending on
        // IsItem, so both can be revealed together and only one shows a value.
        textApL.text = challengeL.IsItem() ? string.Empty : "+" + challengeL.GetAp().ToString();
        textApLItem.text = challengeL.IsItem() ? "+" + challengeL.GetAp().ToString() : string.Empty;
        textApR.text = challengeR.IsItem() ? string.Empty : "+" + challengeR.GetAp().ToString();
        textApRItem.text = challengeR.IsItem() ? "+" + challengeR.GetAp().ToString() : string.Empty;
        // Only these texts are hidden here; the right name, content and AP texts stay visible
        // throughout.
        textFullBpL.transform.gameObject.SetActive(false);
        textFullBpR.transform.gameObject.SetActive(false);
        textNameL.transform.gameObject.SetActive(false);
        textContentL.transform.gameObject.SetActive(false);
        textApL.transform.gameObject.SetActive(false);
        textApLItem.transform.gameObject.SetActive(false);

        LWFLoader.CreateLWF(lwf.GetComponent<RectTransform>(), "ws/menu/match/vs/vs_mode_main_sub", "Match_ani_parm_preview2_lwf", "Match_ani_parm_preview2_info", 0, null, (id, obj) => {
            // Storing the object is what ends the WaitWhile below.
            _lwf = obj;
            _lwf.lwf.AddEventHandler("param2On", (LWF.Movie m, LWF.Button b) => {
            });
            _lwf.lwf.AddEventHandler("bonusTxt1", (LWF.Movie m, LWF.Button b) => {
                textFullBpL.transform.gameObject.SetActive(true);
                textNameL.transform.gameObject.SetActive(true);
                textContentL.transform.gameObject.SetActive(true);
                textApL.transform.gameObject.SetActive(true);
                textApLItem.transform.gameObject.SetActive(true);
            });
            _lwf.lwf.AddEventHandler("bonusTxt2", (LWF.Movie m, LWF.Button b) => {
                // The bMoving check keeps a repeated event from restarting a tween that is still
                // running, and the right full-BP text is shown only together with a new run.
                if (!tweenManagerR.bMoving)
                {
                    tweenManagerR.Run(true);
                    textFullBpR.transform.gameObject.SetActive(true);
                }
            });
            _lwf.lwf.rootMovie.AddEventHandler("postLoad", (LWF.Movie movie)=>{
                LWF.Movie m_stamp1 = _lwf.lwf.rootMovie["stamp1"];
                // Frames count down from the seal id: VsSealId 1 gives frame 5, and VsSealId 5
                // gives frame 1.
                m_stamp1.GotoAndStop(5 - Ws.MasterData.VsChallenge[challengeL.id].VsSealId + 1);
                LWF.Movie m_stamp2 = _lwf.lwf.rootMovie["stamp2"];
                m_stamp2.GotoAndStop(5 - Ws.MasterData.VsChallenge[challengeR.id].VsSealId + 1);
                LWF.Movie m_misanga1 = _lwf.lwf.rootMovie["misanga1"];
                // Frame 1 for an item challenge, frame 2 otherwise, matching which AP text was
                // filled.
                m_misanga1.GotoAndStop(challengeL.IsItem() ? 1 : 2);
                LWF.Movie m_misanga2 = _lwf.lwf.rootMovie["misanga2"];
                m_misanga2.GotoAndStop(challengeR.IsItem() ? 1 : 2);
                LWF.Movie m_fullpower1 = _lwf.lwf.rootMovie["fullpower1"];
                m_fullpower1.GotoAndStop(challengeL.fullBp > 1 ? 1 : 2);
                LWF.Movie m_fullpower2 = _lwf.lwf.rootMovie["fullpower2"];
                m_fullpower2.GotoAndStop(challengeR.fullBp > 1 ? 1 : 2);
            });
        });
        // Init 完了待機
        yield return new WaitWhile(()=>_lwf == null);
        // Hidden until PlayLWF, so the loaded animation does not show before it is asked for.
        lwf.SetActive(false);
    }

    public void PlayLWF()
    {
        lwf.SetActive(true);
    }
}
