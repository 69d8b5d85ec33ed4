using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カードの絵のアイコン: 同じ GameObject の Image にカードの絵を読み込む.
/// </summary>
public class CardIcon : MonoBehaviour
{
	/// <summary>
	/// カード cardId の絵(size)に差し替え, 読み終わるまで待つ. キラはカードの絵を変えないので, 絵の読み込みには使わない.
	/// </summary>
	public IEnumerator Replace(uint cardId, bool isKira, CSDEF.CARD.SIZE size)
	{
		Image image = GetComponent<Image>();
		if (image == null)
		{
			image = gameObject.AddComponent<Image>();
		}
		bool isLoaded = false;
		Ws.TextureLoader.CardAgent.ExecSprite(spr =>
		{
			ExtImage.SetSpriteAndEnabled(image, spr);
			isLoaded = true;
		}, cardId, size);
		yield return new WaitUntil(() => isLoaded);
	}
}
