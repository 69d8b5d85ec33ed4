/*
 * Shows an emblem on a UI object, either as a static sprite or as an LWF animation, picked from
 * master data by emblem id. Update polls the public isExec flag: when it is set and RequestId
 * differs from the id already shown, it starts the setupImage coroutine and clears the flag, while
 * isBusy blocks a second load until the coroutine ends. setupImage gets the type, path and
 * resource list from the static helpers, reuses or replaces the rendering component kept in draw,
 * and finally records the id and type it handled. ExtLWFDebug adds extension methods that log an
 * LWF's contents and attach handlers to its events.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

using System;
using System.Collections;
using System.Collections.Generic;

using LWF;

using static CSDEF;

public class EmblemObj : MonoBehaviour {

	/// <summary>
	/// The component that currently renders the emblem, an Image for sprites or an LWFObject for
	/// animations; setupImage reuses it when it has the right type.
	/// </summary>
	private UnityEngine.Object draw;
	/// <summary>
	/// Id to display; 0 means no request, and Update ignores it.
	/// </summary>
	[SerializeField]
	private int RequestId;
	/// <summary>
	/// What was last handled, compared against RequestId so the same id is not loaded twice.
	/// </summary>
	private int EmblemId;
	private EMBLEM.TYPE EmblemType;
	/// <summary>
	/// True while setupImage runs, so Update starts no second coroutine.
	/// </summary>
	private bool isBusy;
	/// <summary>
	/// One-shot trigger set from outside; Update clears it once it starts a load.
	/// </summary>
	public bool isExec;

	public EmblemObj () {}

	// マスターからエンブレムのタイプを取得する
	public static EMBLEM.TYPE GetEmblemType (int embId) {
		// Unknown ids map to NONE, which makes GetEmblemResources return an empty array.
		return Ws.MasterData.Emblem.Exists (embId) ? Ws.MasterData.Emblem [embId].Type : EMBLEM.TYPE.NONE;
	}

	// マスターからエンブレムのアセットへのパスを取得する
	public static string GetEmblemPath (int embId) {
		string path = string.Empty;
		// Example: packid 3 and embId 42 give "packdata/embpack/embpack_0003/emb00042" in the
		// normal branch.
		int packid = Ws.MasterData.EmblemPack [embId].PackId;
		if (embId == ePresetEmblem.default_image) {
			// デフォルトはコミュニティのみにして、1つのアセットバンドル内の
			// アッセットは1つの制約にしなくいいようにした。
			path = string.Format ("packdata/embpack/embpack_{0:d4}", packid);
		} else if (embId == ePresetEmblem.debug_image) {
			// デバッグファイルを読む
			path = "Debug/Users/SampleUser/emblem/0006x/emb9999/emb9999";
		} else if (packid > 0) {
			// 通常の場合
			path = string.Format ("packdata/embpack/embpack_{0:d4}/emb{1:d5}", packid, embId);
		}
		// Stays empty for a non-preset id whose pack id is 0 or below.
		return path;
	}

	/// <summary>
	/// Returns one entry, a Resources path, or two entries, bundle name and asset name. Example:
	/// embId 42 in pack 3 gives bundle "embpack_0003" under "packdata/emblem/" and asset
	/// "emb00042".
	/// </summary>
	public static string[] GetEmblemResources (int embId) {
		EMBLEM.TYPE type = GetEmblemType (embId);
		if (type == EMBLEM.TYPE.NONE) return new string[]{};

		int packid = Ws.MasterData.EmblemPack[embId].PackId;
		string bundle = string.Format("embpack_{0:d4}", packid);
		string path = "packdata/emblem/" + bundle;

		string assetname = string.Format("emb{0:d5}", embId);
		Debug.Log("GetEmblemResources: " + path + "@" + assetname);

		// ビルド番号で同梱バージョンか配信バージョンかを選ぶ
		// アセットバンドルのバージョンも同じ仕組み
		int key = bundle.GetHashCode();
		uint clientVer = 0;
		uint serverVer = 0;
		if (Ws.MasterData.PreBundleVer.Exists(key)) {
			clientVer = Ws.MasterData.PreBundleVer[key].BuildNo;
		}
		if (Ws.MasterData.BundleVer.Exists(key)) {
			serverVer = Ws.MasterData.BundleVer[key].BuildNo;
		}
		Debug.Log("BuildNo: client=" + clientVer.ToString() + ", server=" + serverVer.ToString());

		string[] ret;
		// Ties go to the bundled copy, so when neither table has the key (both 0) the Resources
		// form is used.
		if (clientVer >= serverVer) {		// 同梱バージョンから構成する（この場合はDLCの仕組みが不要のはず）
			ret = new string[]{path + "/" + assetname};
		}
		else {								// 配信バージョンから構成する
			// assetbundle から構成する
			// bundle name と asset name
			ret = new string[]{path, assetname};
		}

		return ret;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (isBusy || !isExec) return;
		if (this.RequestId != 0 && this.RequestId != this.EmblemId) {
			StartCoroutine (this.setupImage (this.RequestId));
			isExec = false;
		}
	}

	IEnumerator setupImage (int reqId) {
		this.isBusy = true;

		EMBLEM.TYPE reqType = GetEmblemType (reqId);
		string path = GetEmblemPath (reqId);

		// A changed type needs a different component. FLASH is always rebuilt so the new animation
		// starts on a fresh LWFObject.
		if (reqType != this.EmblemType || reqType == EMBLEM.TYPE.FLASH) {
			UnityEngine.Object.Destroy (this.draw);
			this.draw = null;
		}

		string[] resources = GetEmblemResources(reqId);
		// Nothing is loaded here, but the id and type are still recorded at the end, so Update
		// does not retry the same id.
		if (resources.Length == 0) {
			this.isBusy = false;
		}
		else if (reqType == EMBLEM.TYPE.SPRITE) {
			Sprite spr = null;
			switch (resources.Length) {
			case 1:		// Resources
				// One entry means a Resources path. The asset is unloaded once the sprite has been
				// taken from it.
				ResourceRequest async2 = Resources.LoadAsync<Sprite>(resources[0]);
				yield return new WaitWhile(() => {return async2.isDone == false;});
				spr = ExtResourceRequest.GetAssetSprite(async2);
				Resources.UnloadAsset(async2.asset);
				break;
			case 2:		// AssetBundles
				// Two entries mean bundle and asset. The bundle is unloaded after the sprite is
				// read.
				AssetBundleLoadAssetOperation async = Ws.AsBundleManager.LoadAssetAsync(resources[0], resources[1], typeof(Sprite));
				yield return StartCoroutine (async);
				spr = ExtAssetBundleLoadAssetOperation.GetAssetSprite(async);
				Ws.AsBundleManager.UnloadAssetBundle(resources[0]);
				break;
			}

			Image image = this.draw as Image;
			if (image == null) {
				image = this.gameObject.AddComponent<Image> ();
				this.draw = image;
			}
			image.sprite = spr;
		}
		else if (reqType == EMBLEM.TYPE.FLASH) {
			// The default emblem is built from separate bundle assets. Any other FLASH id is
			// loaded by LWF straight from its path.
			if (reqId == ePresetEmblem.default_image) {
				// A one-entry (Resources) list cannot supply those assets, so the id is recorded
				// and nothing is drawn.
				if (resources.Length < 2) {
					this.EmblemId = reqId;
					this.EmblemType = reqType;
					this.isBusy = false;
					yield break;
				}
				LWFObject lwfobj = this.draw as LWFObject;
				if (lwfobj == null) {
					lwfobj = this.gameObject.AddComponent<LWFObject>();
					lwfobj.UseUIVertexRenderer();
					this.draw = lwfobj;
				}

				// アセットファイルからデータを読み込む
				string bundle = resources[0];
				string assetBase = resources[1];
				string dataName = assetBase + "_lwf";
				string infoName = assetBase + "_info";
				// Stays empty if the movie data asset cannot be read.
				byte[] dataBytes = new byte[]{};
				bool useAdd = false;
				Dictionary<string, Texture2D> texDic = new Dictionary<string, Texture2D>();

				// Data(Movie Data)
				AssetBundleLoadAssetOperation asyncData = Ws.AsBundleManager.LoadAssetAsync(bundle, dataName, typeof(TextAsset));
				if (asyncData != null) {
					yield return StartCoroutine (asyncData);
					TextAsset data = asyncData.GetAsset<TextAsset>();
					if (data != null) {
						dataBytes = data.bytes;
					}

					// Info(Texture List)
					AssetBundleLoadAssetOperation asyncInfo = Ws.AsBundleManager.LoadAssetAsync(bundle, infoName, typeof(TextAsset));
					if (asyncInfo != null) {
						yield return StartCoroutine (asyncInfo);
						TextAsset info = asyncInfo.GetAsset<TextAsset>();
						if (info != null) {
							int cnt = 0;
							// Info format: the first non-empty line is "add" (trimmed, any case)
							// to turn on additive blending. Each later line names a texture asset
							// in the same bundle.
							string[] lines = info.text.Split(new string[]{"\r\n", "\n", "\r"}, StringSplitOptions.RemoveEmptyEntries);
							foreach (string line in lines) {
								if (cnt == 0) {
									// 加算ブレンドの有無
									useAdd = line.Trim().ToLower().CompareTo("add") == 0;
								}
								else {
									string texName = line.Trim();
									AssetBundleLoadAssetOperation asyncTex = Ws.AsBundleManager.LoadAssetAsync(bundle, texName, typeof(Texture2D));
									if (asyncTex != null) {
										yield return StartCoroutine (asyncTex);
										Texture2D tex2d = asyncTex.GetAsset<Texture2D>();
										// A texture name repeated in the info list makes
										// Dictionary.Add throw.
										texDic.Add(texName, tex2d);
										Ws.AsBundleManager.UnloadAssetBundle(bundle);
									}
								}
								cnt++;
							}
						}
						Ws.AsBundleManager.UnloadAssetBundle(bundle);
					}
					Ws.AsBundleManager.UnloadAssetBundle(bundle);
				}

				// These loaders hand LWF the data already loaded above instead of letting it read
				// files. lwfLoader ignores the requested path.
				Func<string, byte[]> lwfLoader = (string pathName) => {
					Debug.Log("LwfData: " + pathName);
					return dataBytes;
				};
				// Only the part after the last '/' is looked up, e.g. "img/tex01" becomes "tex01".
				// Names not in texDic give null.
				Func<string, Texture2D> texLoader = (string loadTexName) => {
					Debug.Log("LoadTex:" + loadTexName);
					char[] sep = new char[]{'/'};
					string[] tmp = loadTexName.Split(sep);
					string texName = tmp.Length > 0 ? tmp[tmp.Length-1] : string.Empty;
					Texture2D tex = null;
					if (texDic.ContainsKey(texName)) {
						tex = texDic[texName];
					}
					return tex;
				};
				// Only logs; the textures are not released here.
				Action<Texture2D> texUnloader = (Texture2D unloadTex) => {
					Debug.Log("UnloadTex:" + (unloadTex != null ? unloadTex.name : "NULL"));
				};

				// ロードの実行
				lwfobj.Load(
					path,
					null,
					string.Empty,
					0.0f,
					0.0001f,
					0,
					null,
					null,
					true,
					useAdd,
					null,
					null,
					null,
					lwfLoader,
					texLoader,
					texUnloader,
					"LWF");

				RectTransform trans = this.gameObject.GetComponent<RectTransform>();
				// Scales the animation to the RectTransform's height, truncated to an int.
				lwfobj.FitForHeight((int)trans.rect.height);
			}
			else {
				LWFObject lwfobj = this.draw as LWFObject;
				if (lwfobj == null) {
					lwfobj = this.gameObject.AddComponent<LWFObject>();
					lwfobj.UseUIVertexRenderer();
					this.draw = lwfobj;
				}

				// ロードの実行
				lwfobj.Load(
					path,
					null,
					string.Empty,
					0.0f,
					0.0001f,
					0,
					null,
					null,
					true,
					false,
					null,
					null,
					null,
					null,
					null,
					null,
					"LWF");

				RectTransform trans = this.gameObject.GetComponent<RectTransform>();
				lwfobj.FitForHeight((int)trans.rect.height);
			}
		}

		// Also reached after an empty resource list, so the request counts as handled.
		this.EmblemId = reqId;
		this.EmblemType = reqType;
		this.isBusy = false;
	}
}

/// <summary>
/// Debug helpers for LWF instances, used as extension methods.
/// </summary>
internal static class ExtLWFDebug {

	private static Action<LWF.LWF, string, string> dcs;
	public static void DebugInfo (this LWF.LWF lwf) {
		Debug.Log("ExtLWFDebug: " + lwf.name);

		int i = 0;
		// Each section's index counter restarts at 0.
		foreach (var t in lwf.data.textures)
		{
			Debug.Log(string.Format(" {0}: Texture:[{1}]", i, t.filename));
			i++;
		}
		i = 0;
		foreach (var ev in lwf.data.events)
		{
			// Event, instance and label names are indexes into the shared data.strings table.
			var eventName = lwf.data.strings[ev.stringId];
			Debug.Log(string.Format(" {0}: Events:[{1}]", i, eventName));
			i++;
		}
		i = 0;
		foreach (var inst in lwf.data.instanceNames)
		{
			var instName = lwf.data.strings[inst.stringId];
			Debug.Log(string.Format(" {0}: Instance:[{1}]", i, instName));
			i++;
		}
		i = 0;
		foreach (var label in lwf.data.labels)
		{
			var labelName = lwf.data.strings[label.stringId];
			Debug.Log(string.Format(" {0}: Label:[{1}]", i, labelName));
			i++;
		}
	}

	public static void AppendEventLog (this LWF.LWF lwf, string addText = null) {

		// デバッグのサービスを初期化
		Action<LWF.LWF, string, string> dcs = (LWF.LWF obj, string name, string str) => {
			obj.AddEventHandler(name, (LWF.Movie mc, LWF.Button btn) => { Debug.Log(str); });
		};

		foreach (var ev in lwf.data.events)
		{
			var eventName = lwf.data.strings[ev.stringId];
			var msg = string.Empty;
			// When given, addText tags each log line so different movies can be told apart.
			if (! string.IsNullOrEmpty(addText)) {
				msg = string.Format("LWF Event[{0}]: {1}", addText, eventName);
			}
			else {
				msg = string.Format("LWF Event: {0}", eventName);
			}
			dcs(lwf, eventName, msg);
		}
	}

	public static void AppendEventCallback (this LWF.LWF lwf, Action<LWF.LWF, string> callback) {
		foreach (var ev in lwf.data.events)
		{
			var eventName = lwf.data.strings[ev.stringId];
			// Each handler captures its own eventName, because foreach makes a new variable per
			// iteration.
			lwf.AddEventHandler(eventName, (LWF.Movie mv, LWF.Button btn) => { callback(lwf, eventName); });
		}
	}
}
