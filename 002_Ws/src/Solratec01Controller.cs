using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;

public class Solratec01Controller : MonoBehaviour 
{
	[SerializeField] public GameObject LayerStampList;
	[SerializeField] public InputField m_InputField;

	void ShowDialog(string message) {
		Debug.Log("ShowDialog " + message);
	}

	void Start () {
	
	}
	
	//=============================================================
	// Update is called once per frame
	void Update () {
	
	}

	//------------------------------------------------
	public void OnClick_StampTest() {
		Log.Info( "OnClick_StampTest called.", null );
		StartCoroutine(stampTest() );
	}

	public void OnClick_CheckCache() {
		Log.Info( "OnClick_CheckCache called.", null );
		string url = m_InputField.text;
		bool isCached = Caching.IsVersionCached( url, 0 );
		ShowDialog( (isCached == true ) ? "true" : "false" );
	}

	public void OnClick_Download() {
		StartCoroutine(download());
	}
	//=============================================================
	private IEnumerator download() {
		//★ダウンロード元
		string url = m_InputField.text;

		// キャッシュもしくはダウンロードしたAssetBundleを読み込む
		WWW www = WWW.LoadFromCacheOrDownload(url, 0);

		yield return www;
		// After the WWW request completes, waits one more frame before the coroutine ends.
		yield return 0;
	}

	// スタンプ取得
	private IEnumerator stampTest() {
		yield break;
	}
}
