/*
 * Fills one reward item row with its name, a formatted count, a follower flag and an icon. Init
 * runs as a coroutine, so the caller can wait until the icon has been fetched through
 * WSCCommon.GetRewardIcon.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TMDialogRewardListElementItemObj : MonoBehaviour
{
	public GameObject textName;
	public GameObject textNum;
	public GameObject icon;
	public GameObject flag;

	public TMDialogRewardListElementItemObj() {
	}

	public IEnumerator Init( string name, 
			uint num = 0, CSDEF.REWARD.CATE category1 = CSDEF.REWARD.CATE.NONE, 
			uint category2 = 0, uint category3 = 0, bool isFollower = false )
	{
		this.textName.GetComponent<Text>().text = name;

		// A count of 0 leaves the text empty. Otherwise 7 shows as "(7)" on a follower row and
		// "×7" on any other row.
		if ( num > 0 )
		{
			if ( isFollower )
			{
				this.textNum.GetComponent<Text>().text = "(" + num.ToString() + ")";
			}
			else
			{
				this.textNum.GetComponent<Text>().text = "×" + num.ToString();
			}
		}
		else
		{
			this.textNum.GetComponent<Text>().text = string.Empty;
		}

		if ( isFollower )
		{
			this.flag.SetActive( true );
		}
		else
		{
			this.flag.SetActive( false );
		}

		if ( category1 != CSDEF.REWARD.CATE.NONE )
		{
			WSCCommon common = new WSCCommon();
			Sprite retSprite = null;
			// The callback stores the sprite, and it is applied only once the icon coroutine has
			// finished.
			yield return this.StartCoroutine( common.GetRewardIcon( this.gameObject, category1, category2, category3, (Sprite sprite) =>
			{
				retSprite = sprite;
			}));
			this.icon.GetComponent<Image>().sprite = retSprite;
		}
		else
		{
			// With no category, the icon is hidden by a fully transparent color rather than left
			// with its prefab sprite.
			this.icon.GetComponent<Image>().color = new Color{ r = 0.0f, g = 0.0f, b = 0.0f, a = 0.0f };
		}
	}
}
