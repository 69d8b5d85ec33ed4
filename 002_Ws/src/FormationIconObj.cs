/*
 * Shows one formation icon whose sprite and click behaviour follow the data stored by SetData.
 * Init adds a ButtonAction if the object lacks one and then runs UpdateObj. UpdateObj reloads the
 * sprite only when the formation ID differs from the one last shown, applies the click state, and
 * records the current data as dataBefore for the next comparison.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FormationIconObj : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		CLICK_ENABLE,
		CLICK_DISABLE,
		CLICK_ENABLE_TRANSPARENT,
		CLICK_DISABLE_TRANSPARENT
	}

	public struct FormationIconObjData {
		public uint formationId;
		public System.Action callback;
		public STATE state;
	}
	public GameObject iconImage;
	public FormationIconObjData data;
	/// <summary>
	/// Starts zeroed, so a first update with formation ID 0 loads no sprite.
	/// </summary>
	public FormationIconObjData dataBefore;

	public void SetData( uint formationId, System.Action callback = null, STATE state = STATE.CLICK_ENABLE )
	{
		this.data.formationId = formationId;
		this.data.callback = callback;
		this.data.state = state;
	}

	public void SetDataBefore( uint formationId, System.Action callback = null, STATE state = STATE.CLICK_ENABLE )
	{
		this.dataBefore.formationId = formationId;
		this.dataBefore.callback = callback;
		this.dataBefore.state = state;
	}
	public IEnumerator Init()
	{
		if ( gameObject.GetComponent<ButtonAction>() == false ) { 
			gameObject.AddComponent<ButtonAction> ();
		} 

		yield return this.StartCoroutine(this.UpdateObj());
	}

	public void OnClick()
	{
		// Clicks are ignored while the spinner is busy or when no callback is set.
		if ( this.data.callback != null && Ws.SpinnerManager.Instance.IsBusy == false ) {
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK, -1.0f);
			this.data.callback();
		}
	}

	public IEnumerator UpdateObj ()
	{
		if ( this.dataBefore.formationId != this.data.formationId ) {
			Sprite loadTexture = null;
			bool isLoadEnd = false;
			Ws.TextureLoader.FormationIconAgent.ExecSprite ( (Sprite tex) => {
				loadTexture = tex;
				isLoadEnd = true;
			}, this.data.formationId );
			// Turns the loader's callback into a coroutine wait before the sprite is assigned.
			yield return new WaitWhile(() => {
				return isLoadEnd == false;
			});
			this.iconImage.GetComponent<Image>().sprite = loadTexture;
		}

		// Only CLICK_ENABLE turns repeat on; the other three states, including
		// CLICK_ENABLE_TRANSPARENT, turn it off, and NONE leaves it unchanged.
		switch ( this.data.state ) {
		case STATE.CLICK_ENABLE:
			gameObject.GetComponent<ButtonAction>().SetEnableRepeat(true);
			break;
		case STATE.CLICK_DISABLE:
			gameObject.GetComponent<ButtonAction>().SetEnableRepeat(false);
			break;
		case STATE.CLICK_ENABLE_TRANSPARENT:
			gameObject.GetComponent<ButtonAction>().SetEnableRepeat(false);
			break;
		case STATE.CLICK_DISABLE_TRANSPARENT:
			gameObject.GetComponent<ButtonAction>().SetEnableRepeat(false);
			break;
		}

		this.SetDataBefore ( this.data.formationId, this.data.callback, this.data.state );
	}
}
