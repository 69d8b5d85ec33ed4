/*
 * Switches a debug screen between a button list and one test panel at a time. ChangeMode sets the
 * basic background and hides all thirteen panels. It then shows only the panel matching the mode
 * and starts it, waiting for its Init where one is returned. Most panels get a callback that
 * starts a new ChangeMode back to SELECT_BUTTON. The button list gets one that starts ChangeMode
 * with the mode it picks, so control loops between the list and the panels. The tutorial mode
 * leaves this screen through a scene request instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Review;
using Ws;
using AssetBundles;
using MatchScene;
using Scratch;

public class VellarexSelectBaseObj : MonoBehaviour
{
    /// <summary>
    /// Each field is assigned in the inspector. ChangeMode uses every one of them, so an unset
    /// field makes it fail.
    /// </summary>
    [SerializeField]
    public VellarexSelectButtonListBaseObj selectButton;

    [SerializeField]
    public VellarexImageCheckBaseObj imageCheck;

    [SerializeField]
    public VellarexMatchResult3BaseObj matchResult3;

    [SerializeField]
    public VellarexUniformColorCheckBaseObj uniformColorCheck;

    [SerializeField]
    public VellarexMatchStartBaseObj matchStart;

    [SerializeField]
    public VellarexRankSortBaseObj rankSort;

    [SerializeField]
    public VellarexTMEntryBaseObj tmEntry;

    [SerializeField]
    public VellarexTMDaysResultBaseObj tmDayResult;

    [SerializeField]
    public VellarexAnimePlayerBaseObj animePlayer;

    [SerializeField]
    public VellarexSnsCheckerBaseObj snsChecker;

    [SerializeField]
    public VellarexCardLBEffectBaseObj cardEffect;

    [SerializeField]
    public VellarexScratchBaseObj scratch;

    [SerializeField]
    public VellarexReviewBaseObj review;

    public IEnumerator ChangeMode(VellarexSelectButtonListBaseObj.MODE mode)
    {
        //背景設置
        SingletonMonoBehaviour<BgManager>.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic);
        // Every panel is hidden before the switch, so only the chosen one ends up active.
        // Returning to SELECT_BUTTON hides whichever panel was showing.
        selectButton.gameObject.SetActive(false);
        imageCheck.gameObject.SetActive(false);
        matchResult3.gameObject.SetActive(false);
        uniformColorCheck.gameObject.SetActive(false);
        matchStart.gameObject.SetActive(false);
        rankSort.gameObject.SetActive(false);
        tmEntry.gameObject.SetActive(false);
        tmDayResult.gameObject.SetActive(false);
        animePlayer.gameObject.SetActive(false);
        snsChecker.gameObject.SetActive(false);
        cardEffect.gameObject.SetActive(false);
        scratch.gameObject.SetActive(false);
        review.gameObject.SetActive(false);
        
        switch (mode)
        {
            case VellarexSelectButtonListBaseObj.MODE.SELECT_BUTTON:

                selectButton.gameObject.SetActive(true);
                // The list's callback starts a fresh ChangeMode coroutine with the chosen mode
                // rather than yielding, because a button click calls it from outside this
                // coroutine.
                selectButton.Init(delegate (VellarexSelectButtonListBaseObj.MODE selected)
                {
                    StartCoroutine(ChangeMode(selected));
                });
                break;

            case VellarexSelectButtonListBaseObj.MODE.IMAGE_CHECK:

                imageCheck.gameObject.SetActive(true);
                // Yielding the panel's Init makes ChangeMode wait until that coroutine finishes.
                // The delegate runs only later, when the panel invokes it.
                yield return imageCheck.Init( delegate ()
                {
                    StartCoroutine(ChangeMode(VellarexSelectButtonListBaseObj.MODE.SELECT_BUTTON));
                });
                break;

            // The three result modes share one matchResult3 panel. They differ only in the MODE
            // passed after the callback.
            case VellarexSelectButtonListBaseObj.MODE.MATCH_RESULT_3_WIN:

                matchResult3.gameObject.SetActive(true);
                yield return matchResult3.Init(delegate ()
                {
                    StartCoroutine(ChangeMode(VellarexSelectButtonListBaseObj.MODE.SELECT_BUTTON));
                }, VellarexMatchResult3BaseObj.MODE.WIN);
                break;

            case VellarexSelectButtonListBaseObj.MODE.MATCH_RESULT_3_DROW:

                matchResult3.gameObject.SetActive(true);
                yield return matchResult3.Init(delegate ()
                {
                    StartCoroutine(ChangeMode(VellarexSelectButtonListBaseObj.MODE.SELECT_BUTTON));
                }, VellarexMatchResult3BaseObj.MODE.DROW);
                break;

            case VellarexSelectButtonListBaseObj.MODE.MATCH_RESULT_3_LOSE:

                matchResult3.gameObject.SetActive(true);
                yield return matchResult3.Init(delegate ()
                {
                    StartCoroutine(ChangeMode(VellarexSelectButtonListBaseObj.MODE.SELECT_BUTTON));
                }, VellarexMatchResult3BaseObj.MODE.LOSE);
                break;

            case VellarexSelectButtonListBaseObj.MODE.UNIFORM_COLOR_CHECK:

                uniformColorCheck.gameObject.SetActive(true);
                yield return uniformColorCheck.Init(delegate ()
                {
                    StartCoroutine(ChangeMode(VellarexSelectButtonListBaseObj.MODE.SELECT_BUTTON));
                });
                break;

            // The panel's Init reads the static match settings chosen on the button list, so this
            // mode reuses whatever values were last set.
            case VellarexSelectButtonListBaseObj.MODE.MATCH_START:

                matchStart.gameObject.SetActive(true);
                yield return matchStart.Init(delegate ()
                {
                    StartCoroutine(ChangeMode(VellarexSelectButtonListBaseObj.MODE.SELECT_BUTTON));
                });
                break;

            case VellarexSelectButtonListBaseObj.MODE.RANK_SORT:

                rankSort.gameObject.SetActive(true);
                yield return rankSort.Init(delegate ()
                {
                    StartCoroutine(ChangeMode(VellarexSelectButtonListBaseObj.MODE.SELECT_BUTTON));
                });
                break;

            case VellarexSelectButtonListBaseObj.MODE.TM_ENTRY:

                tmEntry.gameObject.SetActive(true);
                yield return tmEntry.Init(delegate()
                {
                    StartCoroutine(ChangeMode(VellarexSelectButtonListBaseObj.MODE.SELECT_BUTTON));
                });
                break;

            // This only sets the tutorial match type and requests MatchScene ahead. No panel is
            // shown, so ChangeMode ends with every panel hidden.
            case VellarexSelectButtonListBaseObj.MODE.TUTORIAL_MATCH:

                MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.TUTORIAL);
                SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "MatchScene", null);

                break;


            // The qualifier and final modes share tmDayResult. The DEBUG_MODE argument picks the
            // background state and is stored in that panel's static mode.
            case VellarexSelectButtonListBaseObj.MODE.TM_DAYS_RESULT_Q:

                tmDayResult.gameObject.SetActive(true);
                yield return tmDayResult.Init(VellarexTMDaysResultBaseObj.DEBUG_MODE.QUALIFIERES, delegate ()
                {
                    StartCoroutine(ChangeMode(VellarexSelectButtonListBaseObj.MODE.SELECT_BUTTON));
                });
                break;


            case VellarexSelectButtonListBaseObj.MODE.TM_DAYS_RESULT_F:

                tmDayResult.gameObject.SetActive(true);
                yield return tmDayResult.Init(VellarexTMDaysResultBaseObj.DEBUG_MODE.FINAL, delegate ()
                {
                    StartCoroutine(ChangeMode(VellarexSelectButtonListBaseObj.MODE.SELECT_BUTTON));
                });
                break;

            // The panel is only activated. No Init is run and no return callback is given here.
            case VellarexSelectButtonListBaseObj.MODE.ANIME_PLAYER:

                animePlayer.gameObject.SetActive(true);

                break;

            // The SNS, scratch and review panels get no callback, so this method gives them no
            // path back to the button list.
            case VellarexSelectButtonListBaseObj.MODE.SNS_CHECKER:

                snsChecker.gameObject.SetActive(true);
                yield return snsChecker.Init();

                break;

            // cardEffect.Init is called but not yielded, so ChangeMode does not wait on it.
            case VellarexSelectButtonListBaseObj.MODE.CARD_LB_EFFECT:

                cardEffect.gameObject.SetActive(true);
                cardEffect.Init();

                break;
            case VellarexSelectButtonListBaseObj.MODE.SCRATCH:

                scratch.gameObject.SetActive(true);
                yield return scratch.Init();

                break;

            case VellarexSelectButtonListBaseObj.MODE.REVIEW:

                review.gameObject.SetActive(true);
                yield return review.Init();

                break;

            // Every MODE value has its own case, so this is reached only for an integer outside
            // the enum. In that case all panels stay hidden.
            default:

                break;
        };

    }
}
