/*
 * Builds a vertical list of the campaigns running now. Init filters the input to running campaigns
 * and clones the template element for each one under content. It starts every clone's Init at
 * once, waits for all of them, and then hides the template. PlayAnimation waits a frame and then
 * compares content and viewport heights. Content taller than the viewport gets an endless
 * auto-scroll loop, and otherwise every element flashes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MTListElementCampaignObj : MonoBehaviour
{
    public GameObject content;
    public GameObject viewPort;
    public GameObject element;
    /// <summary>
    /// Values of zero or less for these three fields are replaced by the defaults below when
    /// auto-scroll starts.
    /// </summary>
    public float scrollTimeDelayInit;
    public float scrollTimeDelayEnd;
    public float scrollSpeed;

		
    private const float  SCROLL_SPEED_DEFAULT        = 100.0f;
    private const float  SCROLL_TIME_DELAY_INIT_DEFAULT = 1.0f;
    private const float  SCROLL_TIME_DELAY_END_DEFAULT  = 1.0f;


    private RectTransform _rectContent;
    private Vector3 _localPositionInit;
    private Vector3 _localPositionTarget;
    private bool _isDispElement;

    private int _scrollStatus;
    private const int SCROLL_STATUS_INIT = 1;
    private const int SCROLL_STATUS_SCROLL = 2;
    private const int SCROLL_STATUS_END = 3;

    private List<MTDataManager.CampaignInfo> _campaignList = new List<MTDataManager.CampaignInfo>();
    private List<MTListElementCampaignElementObj> _cpElementList = new List<MTListElementCampaignElementObj>();
    
    
    public IEnumerator Init(List<MTDataManager.CampaignInfo> campaignList)
    {
        var coroutineList = new List<Coroutine>();
        // Clones copy the template, so they start transparent until their own Init reveals them.
        element.GetComponent<CanvasGroup>().alpha = 0;

        List<MTDataManager.CampaignInfo> campaigns = new List<MTDataManager.CampaignInfo>();
        foreach (var info in campaignList)
        {
            if (WSCCommon.IsWithinPeriod((System.DateTime)info.timeStart, info.timeEnd ?? System.DateTime.MaxValue))
            {
                campaigns.Add(info);
            }
        }

        if (campaigns != null && campaigns.Count > 0)
        {
            // With no running campaigns this stays false and PlayAnimation does nothing.
            _isDispElement = true;

            _campaignList = campaigns;
            foreach (var campaign in _campaignList)
            {
                var target = Instantiate(element, this.content.transform, false);
                var obj    = target.GetComponent<MTListElementCampaignElementObj>();
                // All element Inits run in parallel, and the loop below waits on each in turn, so
                // the total wait is the slowest one rather than the sum.
                coroutineList.Add(StartCoroutine(obj.Init(campaign)));
                _cpElementList.Add(obj);
            }
        }

        if (coroutineList.Count > 0)
        {
            foreach (var c in coroutineList)
            {
                yield return c;
            }
        }
        
        // The template is hidden only after cloning, since clones copy its active state.
        element.SetActive(false);
    }

    public IEnumerator PlayAnimation()
    {
        if (_isDispElement)
        {
            // Waits one frame before reading rect heights, giving the UI a frame to update after
            // the clones were added.
            yield return 1;

            float heightViewPort = viewPort.GetComponent<RectTransform>().rect.height;
            float heightContent  = content.GetComponent<RectTransform>().rect.height;

            if (heightViewPort < heightContent)
            {
                StartCoroutine(PlayAutoScroll());
                // While scrolling, elements are forced fully opaque instead of flashing.
                PlayFlash(false);
            }
            else
            {
                PlayFlash(true);
            }
        }
    }

    private void PlayFlash(bool isEnable)
    {
        if (_campaignList.Count > 0)
        {
            foreach (var cp in _cpElementList)
            {
                cp.PlayFlash(isEnable);
            }
        }
    }

    private IEnumerator PlayAutoScroll()
    {
        float heightViewPort = viewPort.GetComponent<RectTransform>().rect.height;
        float heightContent  = content.GetComponent<RectTransform>().rect.height;
			
        if (heightViewPort < heightContent)
        {
            //Scroll Speed
            if (this.scrollSpeed <= 0) this.scrollSpeed = SCROLL_SPEED_DEFAULT;

            //Delay Time
            if (this.scrollTimeDelayInit <= 0) this.scrollTimeDelayInit = SCROLL_TIME_DELAY_INIT_DEFAULT;
            if (this.scrollTimeDelayEnd  <= 0) this.scrollTimeDelayEnd  = SCROLL_TIME_DELAY_END_DEFAULT;

            // This is the scroll distance, for example a 300-high viewport with 500-high content
            // moves the content up by 200.
            float heightTarget = heightContent - heightViewPort;

            _rectContent        = content.GetComponent<RectTransform>();
            _localPositionInit  = _rectContent.localPosition;
            _localPositionTarget = _localPositionInit + 
                                   new Vector3(0.0f, heightTarget, 0.0f);

            // The loop repeats forever: wait, scroll to the target, wait, then jump back to the
            // start.
            while (true)
            {
                yield return new WaitForSeconds(this.scrollTimeDelayInit);

                yield return new WaitWhile(() =>
                {
                    // The step size is frame time times speed, about 1.67 units per frame at 100
                    // units per second and 60 fps.
                    float second = Time.deltaTime * this.scrollSpeed;
                    // When the next step would reach or pass the target, the content snaps exactly
                    // onto it and the WaitWhile ends, so it never overshoots.
                    if (_localPositionTarget.y <= 
                        (_rectContent.localPosition.y + second) ) 
                    {
                        _rectContent.localPosition     = _localPositionTarget;
                        return false;
                    }
                    else
                    {
                        _rectContent.localPosition = 
                            _rectContent.localPosition + new Vector3(0.0f, second, 0.0f);
                        return true;
                    }
                } );
					
                yield return new WaitForSeconds(this.scrollTimeDelayEnd);
                // The return to the start position is an instant jump, not an animation.
                _rectContent.localPosition = _localPositionInit;
            }
        }
    }
}
