/*
 * One row of the non-finalist ranking: the name, the formatted rank and the EP text are set at
 * once, while the emblem sprite loads in a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TMTopBodyNonFinalistRankElementObj : MonoBehaviour
{
	public Text textName;
	public Text textRank;
	public Text textEP;
	public Image imageEmblem;

	public void Init(string name, uint emblemId, uint rank, uint ep)
	{
		textName.text = name;
		textRank.text = string.Format(Ws.TextResources.GetText("TXT_TM__00077"), rank);
		textEP.text = ep.ToString();
		StartCoroutine(SetEmblem(emblemId));
	}

	private IEnumerator SetEmblem(uint emblemId)
	{
		// The emblem stays hidden through its CanvasGroup until the load callback fires. A null
		// sprite leaves it hidden.
		imageEmblem.transform.gameObject.GetComponent<CanvasGroup>().alpha = 0f;

		Sprite loadTexture = null;
		bool isLoadEnd = false;
		Ws.TextureLoader.EmblemAgent.ExecSprite(delegate (Sprite tex)
		{
			loadTexture = tex;
			isLoadEnd = true;
		}, emblemId);
		yield return new WaitWhile(() => { return !isLoadEnd; });

		if (loadTexture != null)
		{
			imageEmblem.sprite = loadTexture;
			imageEmblem.transform.gameObject.GetComponent<CanvasGroup>().alpha = 1f;
		}
	}
}
