/*
 * Looks up the text that Ws.TextResources returns for a key typed by the user and shows it; both
 * fields are cleared on start.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiLangController : MonoBehaviour {

	[SerializeField]
	private Text	m_InputKey;
	[SerializeField]
	private Text	m_OutputText;

	// Use this for initialization
	void Start () {
		clearParam();
	}

	public void	OnConvButtonClicked() {
		Debug.Log("OnConvButtonClicked");
		
		string key = string.Empty;
		// A missing input field falls back to an empty key.
		if (m_InputKey != null) key = m_InputKey.text;
		string output = Ws.TextResources.GetText(key, false);  // キーに対するValueを取得する
		
		// 結果表示
		if (m_OutputText != null) m_OutputText.text = output;
	}

	private void clearParam() {
		// 入出力パラメータ初期化
		if (m_InputKey != null) m_InputKey.text = string.Empty;
		if (m_OutputText != null) m_OutputText.text = string.Empty;
	}
}
