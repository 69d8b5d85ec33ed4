/*
 * Shows a reward box sprite on the attached Image, loading it through StrongBoxIconAgent in a
 * coroutine. IsBusy blocks new requests until the sprite callback has run and the loaded box and
 * open state are recorded.
 */
using Ws;
using Ws.TextureLoader;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class StrongBoxImageLoader : MonoBehaviour
{
	private CSDEF.REWARD.BOX _box;
	private bool _isOpen;
	private Image _img;

	public bool IsBusy { get; private set; }

	private void Awake()
	{
		_img = gameObject.GetComponent<Image>();
		_img.enabled = false;
		IsBusy = false;
	}

	public Image GetImage()
	{
		return _img;
	}

	private IEnumerator loadImageProc(CSDEF.REWARD.BOX box, bool isOpen)
	{
		var isComplete = false;
		_img.enabled = false;
		StrongBoxIconAgent.ExecSprite((spr) =>
		{
			_img.SetSpriteAndEnabled(spr);
			isComplete = true;
		}, box, isOpen);
		yield return new WaitWhile(() => isComplete == false);
		_box = box;
		_isOpen = isOpen;
		IsBusy = false;
	}

	public void LoadAsync(CSDEF.REWARD.BOX box, bool isOpen = false)
	{
		// A request matching the last loaded box and open state is dropped, as is any request made
		// while busy. Before the first load, both fields hold their defaults.
		if ((IsBusy == false) && ((box != _box) || (isOpen != _isOpen)))
		{
			IsBusy = true;
			StartCoroutine(loadImageProc(box, isOpen));
		}
	}
}
