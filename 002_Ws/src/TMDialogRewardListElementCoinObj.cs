/*
 * Fills one reward row with a name, a count and an icon. Init is a coroutine, so a caller can wait
 * until the icon sprite has been fetched through WSCCommon.GetRewardIcon.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Ws;

public class TMDialogRewardListElementCoinObj : MonoBehaviour
{
	public GameObject textName;
	public GameObject textNum;
	public GameObject icon;

	public TMDialogRewardListElementCoinObj() {
	}

	public IEnumerator Init( string name, 
			uint num = 0, CSDEF.REWARD.CATE category1 = CSDEF.REWARD.CATE.NONE, 
			uint category2 = 0, uint category3 = 0, bool isFollower = false )
	{
		this.textName.GetComponent<Text>().text = name;

		// A count of 0 clears the number text. Otherwise follower rows get an "x" prefix, so 5
		// shows as "x5" rather than "5".
		if ( num > 0 )
		{
			if ( isFollower )
			{
				this.textNum.GetComponent<Text>().text = "x" + num.ToString();
			}
			else
			{
				this.textNum.GetComponent<Text>().text = num.ToString();
			}
		}
		else
		{
			this.textNum.GetComponent<Text>().text = string.Empty;
		}

		if ( category1 != CSDEF.REWARD.CATE.NONE )
		{
			WSCCommon common = new WSCCommon();
			Sprite retSprite = null;
			// The sprite comes back through the callback and is assigned only after the icon
			// coroutine ends; if the callback never runs, a null sprite is set.
			yield return this.StartCoroutine( common.GetRewardIcon( this.gameObject, category1, category2, category3, (Sprite sprite) =>
			{
				retSprite = sprite;
			}));
			this.icon.GetComponent<Image>().sprite = retSprite;
		}
		else
		{
			// With no category, the Image is hidden by a fully transparent color instead of being
			// given a sprite.
			this.icon.GetComponent<Image>().color = new Color{ r = 0.0f, g = 0.0f, b = 0.0f, a = 0.0f };
		}
	}
}
