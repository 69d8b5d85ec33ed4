/*
 * Shows one score row. SetData fills the time, bonus and player name texts, Init hides the row
 * through a CanvasGroup, and Display makes it visible. Init must run before Display, because
 * Display uses the cached group.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreInfoItemObj : MonoBehaviour
{
	#region TextMeshPro定数定義
	private const string txt_id_0001 = "TXT_SII_0001";
	private const string txt_id_0002 = "TXT_SII_0002";
	private const string txt_id_0003 = "TXT_SII_0003";
	#endregion
	
	#region 変数定義
	public Text TXT_SII_0001;
	public Text TXT_SII_0002;
	public Text TXT_SII_0003;
	#endregion
	
	private CanvasGroup _canvasGroup;

	public void SetData(int time, int timeAdd, string playerName)
	{
		TXT_SII_0001.text = string.Format("{0}", time);
		// A bonus of zero or less shows nothing; for example, 5 shows "+5".
		if (timeAdd > 0)
		{
			TXT_SII_0002.text = string.Format("+{0}", timeAdd);
		}
		else
		{
			TXT_SII_0002.text = string.Empty;
		}
		TXT_SII_0003.text = playerName;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public IEnumerator Init()
	{
		if (gameObject.GetComponent<CanvasGroup>()) { }
		else
		{
			// とりあえずの追加対応
			gameObject.AddComponent<CanvasGroup>();
		}

		_canvasGroup = gameObject.GetComponent<CanvasGroup>();

        _canvasGroup.alpha = 0f;

        yield return 0;
	}

	/// <summary>
	/// 表示処理
	/// </summary>
	public void Display()
	{
		_canvasGroup.alpha = 1f;
	}

}
