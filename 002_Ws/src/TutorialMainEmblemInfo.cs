/*
 * One team emblem entry. init stores the emblem id, and loadEmblemIcon later fetches its sprite
 * through TextureLoader.EmblemAgent and shows it on _imgEmblemIcon.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;
using System.Collections;
using System.Collections.Generic;

public class TutorialMainEmblemInfo : MonoBehaviour {
    public Image		_imgEmblemIcon;
	public GameObject	_objSelectFlame;
	public Button		_btnSelectEmblem;
	
	int			_emblemId;

	void Start() {
	}
	
	public void init(int teamEmblemId) {
		_emblemId		= teamEmblemId;
	}
	
	public void loadEmblemIcon() {
		//アクティブじゃないと読み込まれないのでちょっと小細工
		if( gameObject.activeInHierarchy ) {
			StartCoroutine( loadEmblemIcon(_emblemId) );
		}
	}
	
	private IEnumerator loadEmblemIcon(int teamEmblemId) {
		Sprite loadTexture	= null;
		bool isLoadEnd		= false;
		TextureLoader.EmblemAgent.ExecSprite( (Sprite tex) => {
				loadTexture = tex;
				isLoadEnd = true;
			}, (uint)teamEmblemId, true );
		// Waits until the callback sets the flag, then applies whatever sprite it passed.
		yield return new WaitWhile( () => { return isLoadEnd == false; });
		_imgEmblemIcon.SetSpriteAndEnabled(loadTexture);
	}
}
