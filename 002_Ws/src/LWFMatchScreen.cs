/*
 * Loads an LWF animation and its textures from an asset bundle and attaches the animation,
 * inactive, to matchScreenLWFObj; PlayLWF later activates it. The first line of the info text
 * chooses additive blending, and each later line names a texture to load into a dictionary. The
 * loader callbacks handed to LWFObject.Load then serve the preloaded bytes and textures from
 * memory instead of loading them by path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ws;
using AssetBundles;

public class LWFMatchScreen : MonoBehaviour 
{
	public enum FSCOMMAND
	{
		PARAM_ON
	}

	private const int LWF_HIGHT = 1280;

	[SerializeField]
	public GameObject matchScreenLWFObj;

	private readonly string MATCH_COMMON_BUNDLE = "ws/menu/match/common/menu_match_common";
	private readonly string MATCH_SCREEN_LWF_FILE = "Match_ani_parm_preview_lwf";
	private readonly string MATCH_SCREEN_LWF_INFO = "Match_ani_parm_preview_info";

	public IEnumerator Init()
	{
		yield return this.StartCoroutine ( this.LoadObj () );
	}

	private IEnumerator LoadObj()
	{
		// Stays empty if the animation asset fails to load; the lwf loader then returns it as it
		// is.
		byte[] dataBytes = new byte[0];
		bool useAdd = false;
		Dictionary<string, Texture2D> texDic = new Dictionary<string, Texture2D>();

		AssetBundleLoadAssetOperation asyncLwfObj = AsBundleManager.LoadAssetAsync( MATCH_COMMON_BUNDLE, MATCH_SCREEN_LWF_FILE, typeof( TextAsset ) );
		if ( asyncLwfObj != null ) {
			yield return this.StartCoroutine( asyncLwfObj );
			TextAsset textAsset = asyncLwfObj.GetAsset<TextAsset>();
			if ( textAsset != null ) {
				dataBytes = textAsset.bytes;
			}
			AssetBundleLoadAssetOperation asyncInfoObj = AsBundleManager.LoadAssetAsync( MATCH_COMMON_BUNDLE, MATCH_SCREEN_LWF_INFO, typeof( TextAsset ) );
			if ( asyncInfoObj != null ) {
				yield return this.StartCoroutine( asyncInfoObj );
				TextAsset infos = asyncInfoObj.GetAsset<TextAsset>();
				if ( infos != null ) {
					int cnt = 0;
					// Example: the lines "Add", "tex_a", "tex_b" turn on additive blending (the
					// comparison ignores case) and load two textures; blank lines are dropped
					// before counting.
					string[] lines = infos.text.Split (new string[]{"\r\n", "\n", "\r"}, System.StringSplitOptions.RemoveEmptyEntries);
					foreach ( string line in lines ) {
						if ( cnt == 0 ) {
							useAdd = line.Trim().ToLower().CompareTo( "add" ) == 0;
						}
						else {
							string texName = line.Trim();
							AssetBundleLoadAssetOperation asyncTexObj = AsBundleManager.LoadAssetAsync( MATCH_COMMON_BUNDLE, texName, typeof( Texture2D ) );
							if ( asyncTexObj != null ) {
								yield return this.StartCoroutine( asyncTexObj );
								Texture2D tex2d = asyncTexObj.GetAsset<Texture2D>();
								// Dictionary.Add throws if the info file repeats a texture name.
								texDic.Add( texName, tex2d );
								AsBundleManager.UnloadAssetBundle (MATCH_COMMON_BUNDLE);
							}
						}
						cnt += 1;
					}
				}
				AsBundleManager.UnloadAssetBundle (MATCH_COMMON_BUNDLE);
			}
			AsBundleManager.UnloadAssetBundle (MATCH_COMMON_BUNDLE);
		}

		System.Func<string, byte[]> lwfLoader = (string pathName) => {
			return dataBytes;
		};
		System.Func<string, Texture2D> texLoader = (string loadTexName) => {
			// Only the last path segment is matched, so "a/b/tex" finds the texture stored as
			// "tex"; an unknown name yields null.
			string[] tmp = loadTexName.Split ('/');
			string texName = tmp.Length > 0 ? tmp [tmp.Length - 1] : string.Empty;
			Texture2D ret = null;
			if ( texDic.ContainsKey( texName ) ) {
				ret = texDic [texName];
			}
			return ret;
		};

		// The textures stay in texDic, so unloading does nothing.
		System.Action<Texture2D> texUnloader = (Texture2D unloadTex) => {
			return;
		};

		if ( this.matchScreenLWFObj != null ) {
			// Kept inactive so that the animation starts only when PlayLWF activates the object.
			this.matchScreenLWFObj.SetActive( false );
			LWFObject lwfObj = this.matchScreenLWFObj.AddComponent<LWFObject>();
			lwfObj.UseUIVertexRenderer ();
			lwfObj.Load(MATCH_SCREEN_LWF_FILE, null, string.Empty, 0.0f, 0.0001f, 0, null, null, true, useAdd, null, null, null, lwfLoader, texLoader, texUnloader);
			// Scales the animation to fit a height of 1280 units.
			lwfObj.FitForHeight ( LWF_HIGHT );
			lwfObj.lwf.AddEventHandler( "paramOn", (LWF.Movie m, LWF.Button b) => {
				this.OnFsCommand( LWFMatchScreen.FSCOMMAND.PARAM_ON, m, b );
			} );
		}
	}

	public void PlayLWF()
	{
		this.matchScreenLWFObj.SetActive( true );
	}

	private void OnFsCommand ( FSCOMMAND command, LWF.Movie movie, LWF.Button button )
	{
		switch ( command ) {
		case FSCOMMAND.PARAM_ON:
			break;
		default:
			break;
		}
	}
}
