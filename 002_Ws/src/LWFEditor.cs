/*
 * Loads an LWF animation from loose files under lwfPath and fits it to FitHeight. Start reads the
 * data bytes and an info file. The info file's first line turns on additive mode when it reads
 * "add" (case-insensitive), and its later lines name PNG textures to preload into a dictionary.
 * Two delegates then feed Load: one returns the preloaded bytes for any path, the other resolves
 * texture requests from the dictionary.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ws;
using System;

public class LWFEditor : LWFObject
{
	public int FitHeight = 1280;

	public string lwfPath = "Assets/BundleData/";

	public string dataName = "sample_lwf";
	public string infoName = "sample_info";

	void Start () {
		UseUIVertexRenderer ();

		// ロード処理
		gameObject.AddComponent<LWFObject> ();

		// infoの一行目が"add"ならTrue
		bool isAdd = false;

		// Textureの連想配列を作成
		Dictionary<string, Texture2D> texDic = new Dictionary<string, Texture2D>();
		
		// lwfのバイトデータをロード
		byte[] dataBytes = new byte[0];
		TextAsset textAssetData = NonResources.Load<TextAsset> (lwfPath + "/" + dataName + ".bytes");
		if (textAssetData != null) dataBytes = textAssetData.bytes;
		
		// info.txtの内容をロード
		TextAsset textAssetInfo = NonResources.Load<TextAsset> (lwfPath + "/" + infoName + ".bytes");
		if (textAssetInfo != null) {
			int lineIndex = 0;
			string[] lines = textAssetInfo.text.Split ( new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries );
			// 読み込んだ行分ループ
			foreach (var line in lines) {
				// 一行目は固定
				if (lineIndex == 0) {
					isAdd = line.Trim().ToLower().CompareTo("add") == 0;

				} else {

					// 記載されたファイル名のtextureをロード
					string loadFileName = line.Trim();
					Texture2D texData = NonResources.Load<Texture2D> (lwfPath + "/" + loadFileName + ".png");
					if (texData != null) {
						// A texture name listed twice in the info file makes Dictionary.Add throw
						// an ArgumentException.
						texDic.Add (loadFileName, texData);
					}
				}
				lineIndex++;
			}
		}
		
		// texのロード処理
		Func<string, Texture2D> loadTex = delegate( string loadTexName ) {
			// Only the last path segment is looked up: a request for "tex/enemy" looks for
			// "enemy", so the info file must list bare file names, and unlisted names give null.
			string[] inputlines = loadTexName.Split ('/');
			string loadPath = (inputlines.Length > 0) ? inputlines [inputlines.Length-1] : string.Empty;
			Texture2D tex = null;
				if(texDic.ContainsKey(loadPath))
				{
					tex = texDic[loadPath];
				}
			return tex;
		};
		
		// byte情報のロード
		Func<string, byte[]> loadByte = delegate(string pathName) { 
			return dataBytes;
		};
		
		// LWF情報のロード
		Load(lwfPath + "/" + dataName, null, "", 0, 0.0001f, 0, null, null, true, isAdd, null, null, null, loadByte, loadTex, null, "LWF");

		FitForHeight (FitHeight);
	}
}
