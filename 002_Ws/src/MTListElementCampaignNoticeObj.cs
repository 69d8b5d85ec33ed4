/*
 * Shows either a "now running" marker or a rotating preview of the next campaign. Init hides both
 * parts and keeps only the earliest-starting campaigns that are running or upcoming. It then
 * preloads each kept campaign's icon into that info's sprite field. Play marks the whole element
 * as running if any kept campaign is within its period. Otherwise PlayNext shows the next campaign
 * with a countdown to its start, cycling through entries when several share the same start time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Ws;

public class MTListElementCampaignNoticeObj : MonoBehaviour
{
    [SerializeField] private GameObject _ObjNow;
    [SerializeField] private GameObject _ObjNext;

    [SerializeField] private Image _ImageNext;
    [SerializeField] private Text  _TextNextCp;
    [SerializeField] private Text  _TextNextTime;

    private List<MTDataManager.CampaignInfo> _CampaignInfos = new List<MTDataManager.CampaignInfo>();

    public IEnumerator Init(List<MTDataManager.CampaignInfo> campaignInfos)
    {
        _ObjNow.SetActive(false);
        _ObjNext.SetActive(false);
        
        _CampaignInfos = GetCampaignInfosRecently(campaignInfos);

        yield return SetUpIcon();
    }

    private List<MTDataManager.CampaignInfo> GetCampaignInfosRecently(List<MTDataManager.CampaignInfo> campaignInfos)
    {
        var campaignInfosTemp = new List<MTDataManager.CampaignInfo>();

        // Sorting by start time ascending makes the first accepted campaign the earliest, so later
        // ones can only tie with it or start after it.
        var campaignInfoOrderd =
            campaignInfos.OrderBy((info) => info.timeStart);
        
        var now = WTTime.GetNowJST();
        // A campaign qualifies if now is within its period (a missing end counts as
        // DateTime.MaxValue) or if it starts later; ended ones are skipped without stopping the
        // loop.
        foreach (var campaignInfo in campaignInfoOrderd)
        {
            //一応、アイコン一枚しか表示しない予定だけど、複数人のキャンペーンが偶然被った場合の事を考えて、
            //複数☆キャンペーンが被った場合は　キャラアイコン表示だけどほかのキャンペーンは一枚表示する謎仕様を踏まえて
            //被ってたら複数表示するようにしておく
            
            //現在有効、または今後開催のキャンペーン
            if (WSCCommon.IsWithinPeriod((System.DateTime)campaignInfo.timeStart, campaignInfo.timeEnd ?? System.DateTime.MaxValue, now) || campaignInfo.timeStart >= now )
            {
                //まだ何も追加されていなければ、一番近い時間のキャンペーンとして追加する
                if (campaignInfosTemp.Count <= 0)
                {
                    campaignInfosTemp.Add(campaignInfo);
                }
                else
                {
                    // Only campaigns with exactly the first one's start time join. For example,
                    // running campaigns that started at 9:00 and 9:30 keep only the 9:00 one,
                    // while two upcoming ones both starting at 10:00 are both kept.
                    if (campaignInfosTemp[0].timeStart == campaignInfo.timeStart)
                    {
                        campaignInfosTemp.Add(campaignInfo);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        // The result is empty when nothing qualifies, and Play then leaves both parts hidden.
        return campaignInfosTemp;
    }

    /// <summary>
    /// アイコンのセットアップ
    /// </summary>
    /// <returns></returns>
    private IEnumerator SetUpIcon()
    {
        foreach (var cp in _CampaignInfos)
        {
            Sprite loadTexture = null;
            var isLoadEnd = false;
            TextureLoader.CampaignIconAgent.ExecSprite((Sprite tex) =>
            {
                loadTexture = tex;
                isLoadEnd = true;
            }, MasterData.Campaign[cp.id].CampaignIconId);
            yield return new WaitWhile(() => { return isLoadEnd != true; } );

            // The sprite is written onto the CampaignInfo object itself, which is shared with the
            // caller's list; it is null when the load failed.
            cp.sprite = loadTexture;
        }
    }
    
    public void Play()
    {
        _ObjNow.SetActive(false);
        _ObjNext.SetActive(false);

        var flagNow = false;
        // Running status is re-checked here with the two-argument IsWithinPeriod rather than the
        // now captured in Init.
        foreach (var cp in _CampaignInfos)
        {
            // 現在有効なキャンペーン
            if (WSCCommon.IsWithinPeriod((System.DateTime)cp.timeStart, cp.timeEnd ?? System.DateTime.MaxValue))
            {
                flagNow = true;
                break;
            }
        }

        if (_CampaignInfos.Count > 0)
        {
            if (flagNow)
            {
                _ObjNow.SetActive(true);
            }
            else
            {
                // 次回開催のキャンペーンを準備する
                StartCoroutine(PlayNext());
            }
        }
    }
    
    /// <summary>
    /// 次回開催のキャンペーン
    /// </summary>
    /// <param name="index"></param>
    private void SetNext(int index)
    {
        _ObjNext.SetActive(true);
        // An out-of-range index still activates _ObjNext but leaves its previous image and texts.
        if (index < _CampaignInfos.Count)
        {
            _ImageNext.sprite = _CampaignInfos[index].sprite;
            _TextNextCp.text = _CampaignInfos[index].text1;

            var wscCommon = new WSCCommon();
            // The countdown targets the start time, labelled with the "until start" resource text.
            StartCoroutine(wscCommon.showLimitTime(_TextNextTime, (System.DateTime)_CampaignInfos[index].timeStart, TextResources.GetText("TXT_MT__00045")));     // 開始まで
        }
    }

    private IEnumerator PlayNext()
    {
        if (_CampaignInfos.Count > 0)
        {
            // A single campaign is shown once with no rotation loop.
            if (_CampaignInfos.Count == 1)
            {
                _ObjNext.GetComponent<CanvasGroup> ().alpha = 0;
                SetNext(0);
                _ObjNext.GetComponent<CanvasGroup> ().alpha = 1;

            }
            else
            {
                int               index       = 0;
                _ObjNext.GetComponent<CanvasGroup> ().alpha = 0;
                SetNext(index);
                _ObjNext.GetComponent<CanvasGroup> ().alpha = 1;
                // Each cycle holds for 2 seconds, fades out, pauses 0.1 seconds, switches entry
                // and fades back in; it repeats for as long as the coroutine runs.
                while (true)
                {
                    yield return new WaitForSeconds(2.0f);

                    yield return SimpleAnimation.AlphaFade(SimpleAnimation.EaseType.linear,
                                                           _ObjNext.GetComponent<CanvasGroup> (),
                                                           0.3f, 1, 0, 0.0f, false);
                    yield return new WaitForSeconds(0.1f);

                    // Wraps around, so with three entries the index goes 0, 1, 2, 0, and so on.
                    if (_CampaignInfos.Count - 1 <= index) index = 0;
                    else index++;

                    SetNext(index);

                    yield return SimpleAnimation.AlphaFade(SimpleAnimation.EaseType.linear,
                                                           _ObjNext.GetComponent<CanvasGroup>(), 
                                                           0.3f, 0, 1, 0.0f, false);
                }
            }
        }
    }
}
