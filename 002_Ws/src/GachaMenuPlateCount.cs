/*
 * Shows a count label whose text depends on the sign of the value and hides itself when the value
 * is zero. SetValue stores the value and the flag, then refreshes; Awake runs the same refresh, so
 * the label starts hidden until a nonzero value is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;

/// <summary>ガチャメニューの回数表示</summary>
public class GachaMenuPlateCount : MonoBehaviour
{
	/// <summary>最低既定幅</summary>
	public const float MIN_WIDTH = 200f;
	/// <summary>最高既定幅</summary>
	public const float MAX_WIDTH = 400f;
	/// <summary>ノーマル幅</summary>
	public const float DEFAULT_WIDTH = 300f;
	/// <summary>長い文字幅</summary>
	public const float LONG_WIDTH = 350f;
	/// <summary>短い文字幅</summary>
	public const float SHORT_WIDTH = 200f;

	[SerializeField]
	private Text _numText = null;

	private RectTransform _rect;
	private int _countNum = 0;
	private bool _isOver = false;

	/// <summary>カウント数の設定</summary>
	public void SetValue(int num, bool over)
	{
		_countNum = num;
		_isOver = over;
		updateNum();
	}

	// Awake
	private void Awake()
	{
		_rect = GetComponent<RectTransform>();
		updateNum();
	}

	/// <summary>表示位置の設定</summary>
	public void SetPos(float fx)
	{
		_rect.anchoredPosition = new Vector2(fx, _rect.anchoredPosition.y);
	}

	/// <summary>幅の設定</summary>
	public void SetWidth(float width)
	{
		// Keeps the width between MIN_WIDTH and MAX_WIDTH, so 450 becomes 400.
		width = Util.Clamp<float>(width, MIN_WIDTH, MAX_WIDTH);
		_rect.sizeDelta = new Vector2(width, _rect.sizeDelta.y);
	}

	/// <summary>数値表示を更新</summary>
	private void updateNum()
	{
		gameObject.SetActive(_countNum != 0);
		string text = string.Empty;
		if (_countNum > 0)
		{
			text = string.Format(TextResources.GetText(_isOver ? "TXT_PD__00041" : "TXT_PD__00027", false), _countNum);
		}
		else if (_countNum < 0)
		{
			// Negative values use a different text filled with the magnitude, so -3 is shown with
			// 3.
			text = string.Format(TextResources.GetText("TXT_PD__00028", false), -_countNum);
		}
		_numText.text = text;
	}
}
