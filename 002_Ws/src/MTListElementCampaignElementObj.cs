/*
 * Fills one row of the running-campaign list. Init hides the row, loads the campaign icon, sets
 * the name and countdown text, loads the optional event icon, and then shows the row. Each icon
 * load wraps a TextureLoader callback in a WaitWhile that polls a completion flag. PlayFlash
 * either runs an attached TweenManager or forces this object's CanvasGroup to full opacity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;

public class MTListElementCampaignElementObj : MonoBehaviour
{
	public Image cpIcon;
	public Text cpName;
	public Text cpRestTime;
    public CanvasGroup canvasGroup;
    public Image festIcon;
	
	private MTDataManager.CampaignInfo _info;
	
	public IEnumerator Init(MTDataManager.CampaignInfo info)
	{
		_info = info;

        // The row stays invisible until both icon loads have completed, so it never appears
        // half-filled.
        canvasGroup.alpha = 0;

        yield return SetIcon();
        SetName();
		PlayRestTime();
        yield return SetIconFest();
        
        canvasGroup.alpha = 1;
    }

	private IEnumerator SetIcon()
	{
		Sprite loadTexture = null;
		var isLoadEnd = false;
		TextureLoader.CampaignIconAgent.ExecSprite((Sprite tex) =>
		{
			loadTexture = tex;
			isLoadEnd = true;
		}, MasterData.Campaign[_info.id].CampaignIconId);
        // Polled every frame until the callback sets isLoadEnd; if the callback never fires, Init
        // never finishes.
        yield return new WaitWhile(() => { return isLoadEnd != true; } );
        
        if (loadTexture != null)
        {
            cpIcon.color = new Color(1, 1, 1, 1);
            cpIcon.sprite = loadTexture;
        }
        else
        {
            // A failed load makes the icon transparent instead of leaving whatever sprite the
            // template had.
            cpIcon.color = new Color(1, 1, 1, 0);
        }
	}

	private void SetName()
	{
		if (cpName != null)
		{
			cpName.text = _info.text1;
		}
	}
	
	private void PlayRestTime()
	{
		if (cpRestTime != null)
		{
			// A null timeEnd means no countdown is shown and the text is cleared.
			if (_info.timeEnd != null)
			{
                var wsc = new WSCCommon();
				// The countdown runs as its own coroutine on this component and keeps updating
				// after Init returns.
				StartCoroutine(wsc.showLimitTime(cpRestTime, _info.timeEnd.Value, _info.text2));
			}
			else
			{
				cpRestTime.text = string.Empty;
			}
		}
	}

    private IEnumerator SetIconFest()
    {
        if (festIcon != null)
        {
            festIcon.transform.gameObject.SetActive(false);

            var eventId = MasterData.Campaign[_info.id].EventCampaignIconId;
            // Only a positive event icon id triggers a load; otherwise the icon stays inactive.
            if (eventId > 0)
            {
                Sprite loadTexture = null;
                var isLoadEnd = false;
                TextureLoader.CampaignEventIconAgent.ExecSprite((Sprite tex) =>
                {
                    loadTexture = tex;
                    isLoadEnd = true;
                }, eventId);
                yield return new WaitWhile(() => { return isLoadEnd != true; });

                if (loadTexture != null)
                {
                    festIcon.color = new Color(1, 1, 1, 1);
                    festIcon.sprite = loadTexture;
                }
                else
                {
                    festIcon.color = new Color(1, 1, 1, 0);
                }

                festIcon.transform.gameObject.SetActive(true);
            }
        }
    }

    public void PlayFlash(bool isEnable)
    {
        if (isEnable)
        {
            if (gameObject.GetComponent<TweenManager>())
            {
                gameObject.GetComponent<TweenManager>().Run(true);
            }
        }
        else
        {
            if (gameObject.GetComponent<CanvasGroup>())
            {
                gameObject.GetComponent<CanvasGroup>().alpha = 1;
            }
        }
    }
}
