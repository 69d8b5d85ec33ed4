/*
 * Shows the icons for the first few store ids beside their texture settings, one slot per store,
 * and invokes a callback when the back button is pressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ws;
using UnityEngine.UI;
using static CSDEF;

public class VellarexImageCheckBaseObj : MonoBehaviour {
	private System.Action _callback;
	[SerializeField] private Image[] imageList = new Image[0];
	[SerializeField] private Image[] imageList2 = new Image[0];
	[SerializeField] private Text[] textList = new Text[0];

	public IEnumerator Init(System.Action callback){
		List<Coroutine> coroutineList = new List<Coroutine>();
		int index = 0;
		// Walks the enum values in order, skips NONE and stops after five. The image and text
		// arrays therefore need an element for every slot used.
		foreach(COIN_STORE.STORE_ID storeId in System.Enum.GetValues(typeof(COIN_STORE.STORE_ID))){
			if(index >= 5){
				break;
			}
			if(storeId == COIN_STORE.STORE_ID.NONE){
				continue;
			}
			// All loads start together and are then awaited one by one.
			coroutineList.Add(StartCoroutine(SetSprite(index, (uint)storeId)));
			index++;
		}
		foreach(Coroutine coroutine in coroutineList){
			yield return coroutine;
		}
		// The callback is stored only after every icon has loaded, so OnClickBack before that
		// point has nothing stored to invoke.
		_callback = callback;
	}

	private IEnumerator SetSprite(
		int index,
		uint storeId
	){
		bool isLoaded = false;
		Sprite sprite = null;
		TextureLoader.StoreIconAgent.ExecSprite(
			spr => {
				sprite = spr;
				isLoaded = true;
			},
		storeId, false);
		// Waits until the loader's callback has fired, then shows its sprite in both image lists.
		yield return new WaitWhile(() => (isLoaded == false));
		imageList[index].sprite = sprite;
		imageList2[index].sprite = sprite;
		textList[index].text = imageList[index].sprite.name;
		textList[index].text += "\nformat:" + imageList[index].sprite.texture.format.ToString();
		textList[index].text += "\nmipmapCount:" + imageList[index].sprite.texture.mipmapCount.ToString();
		textList[index].text += "\nfilterMode:" + imageList[index].sprite.texture.filterMode.ToString();
		textList[index].text += "\nwidth:" + imageList[index].sprite.texture.width.ToString();
		textList[index].text += "\nheight:" + imageList[index].sprite.texture.height.ToString();
		textList[index].text += "\nwrapMode:" + imageList[index].sprite.texture.wrapMode.ToString();
	}

	public void OnClickBack(){
		_callback.Invoke();
	}
}
