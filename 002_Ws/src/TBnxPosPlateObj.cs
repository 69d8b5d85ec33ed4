/*
 * Shows one position's aptitude as an Image. Its color comes from CardUtil for the role and
 * aptitude, with a separate sprite for GOOD and for NORMAL. The Appropriateness setter redraws
 * only when the value changes.
 */
using UnityEngine;
using UnityEngine.UI;
using static CSDEF;
using Ws;
using ROLE = CSDEF.CARD.ROLE;
using ROLE_APPROPRIATENESS = CSDEF.CARD.ROLE_APPROPRIATENESS;

/// <summary>
/// ポジションプレート
/// </summary>
[RequireComponent(typeof(Image))]
public class TBnxPosPlateObj : MonoBehaviour
{
	[SerializeField] private Sprite _sprGood;
	[SerializeField] private Sprite _sprNormal;
	[SerializeField] private ROLE _role;

	private Image _image;
	private ROLE_APPROPRIATENESS _app = ROLE_APPROPRIATENESS.NONE;

	//--------------------------------------------------

	public ROLE Role
	{
		get { return _role; }
	}

	public ROLE_APPROPRIATENESS Appropriateness
	{
		get { return _app; }
		set
		{
			if (_app != value)
			{
				_app = value;
				updateApp();
			}
		}
	}

	//--------------------------------------------------

	private void updateApp()
	{
		// Before Awake, _image is null, so values set earlier are only drawn when Awake calls
		// updateApp.
		if (_image != null)
		{
			var role4 = _role.TransRoleToRole4();
			_image.color = CardUtil.GetBaseColor(role4, _app, true);
			// Aptitudes other than GOOD and NORMAL, including NONE, pass a null sprite.
			Sprite spr = null;
			switch (_app)
			{
				case ROLE_APPROPRIATENESS.GOOD:
					spr = _sprGood;
					break;
				case ROLE_APPROPRIATENESS.NORMAL:
					spr = _sprNormal;
					break;
			}
			_image.SetSpriteAndEnabled(spr);
		}
	}

	//--------------------------------------------------

	private void Awake()
	{
		_image = GetComponent<Image>();
		updateApp();
	}
}
