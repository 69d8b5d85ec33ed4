/*
 * Picks a sprite from a serialized list by index and passes it to the sibling Image; assigning
 * Value refreshes at once, and Start refreshes once for the initial value.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// リストにしている画像を番号指定で選択する.
/// </summary>
[RequireComponent(typeof(Image))]
public class ImageSelecter : MonoBehaviour {
	
	[SerializeField] Sprite[] _spriteList   = new Sprite[0];
	
	int   _value;
	Image _img;
	
	public int Value {
		get { return _value; }
		set {
			_value = value;
			updateValue();
		}
	}
	
	Image selfImage {
		get {
			if( _img == null ) {
				_img = GetComponent<Image>();
			}
			return _img;
		}
	}
	
	/// <summary>
	/// 値を元に表示内容を更新する.
	/// </summary>
	void updateValue()
	{
		Sprite sprite = null;
		// Any index outside the list, e.g. -1 or 3 with three sprites, passes null instead of
		// throwing.
		if( _value >= 0 && _value < _spriteList.Length ) {
			sprite = _spriteList[ _value ];
		}
		
		var image = this.selfImage;
		if( image != null ) {
			image.SetSpriteAndEnabled( sprite );
		}
	}
	
	void Start () {
		this.updateValue();
	}
}
