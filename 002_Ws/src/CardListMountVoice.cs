/*
 * Loads announcer voice clips for a language from an asset bundle and registers each one with
 * AudioManager under its label. _lang and _loadCount carry the loaded state so that UnloadVoice,
 * called directly or through Dispose, can unload the bundle once per load. LoadVoice is a
 * coroutine and does nothing until it is iterated.
 */
using System;
using System.Collections;
using AssetBundles;
using USnd;
using UnityEngine;
using Ws;

/// <summary>
/// カードリスト見てる画面での実況ボイスマウント管理クラス（ボイス本体の再生は同シーン内にあるAudioManager管轄）
/// </summary>
public class CardListMountVoice : IDisposable
{
	uint _lang;
	int _loadCount;

	string getBundlePath( uint langId )
	{
		// A zero or unknown language gives null, so LoadVoice stops early and UnloadVoice skips
		// the unload.
		if( langId == 0 || !MasterData.SoundVoiceAnnouncer.Exists(langId) ) return null;
		var voiceMaster = MasterData.SoundVoiceAnnouncer[langId];
		return string.Format("ws/sound/ws_sound_cardlist_vo{0}_{1}", voiceMaster.Announcer, voiceMaster.Variant ).ToLower();
	}

	/// <summary>
	/// 実況ボイスの読込＆登録
	/// </summary>
	public IEnumerator LoadVoice( uint lang, string[] labels )
	{
		string bundle = getBundlePath( lang );
		if( string.IsNullOrEmpty(bundle) ) yield break;
		this._lang = lang;
		foreach( string label in labels )
		{
			var asyncVoice = Ws.AsBundleManager.LoadAssetAsync( bundle, label, typeof(AudioClip) );
			yield return asyncVoice;
			var clip = asyncVoice.GetAsset<AudioClip>();
			if( clip != null )
			{
				Debug.LogFormat("実況ボイス登録成功: [{0}]",label);
				AudioManager.AddAudioClip( clip );
				AudioManager.SetAudioClipToLabel( label );
			}
			else Debug.LogFormat("実況ボイス登録失敗: [{0}]", label );
			// Every load is counted whether or not a clip came back, so the number of unload calls
			// matches the number of load calls.
			this._loadCount ++;
		}
	}
	/// <summary>
	/// 実況ボイスのアンマウント
	/// </summary>
	public void UnloadVoice()
	{
		if( _lang != 0 && this._loadCount != 0 )
		{
			string bundle = getBundlePath( _lang );
			if( !string.IsNullOrEmpty(bundle) )
			{
				for( int i = 0; i < _loadCount; i ++ )
				{
					Ws.AsBundleManager.UnloadAssetBundle( bundle );
				}
			}
			// Both values are reset, so a second call does nothing.
			_loadCount = 0;
			_lang = 0;
		}
	}

	#region IDisposable Support
	private bool disposedValue = false;

	/// <summary>
	/// The finalizer passes false and skips unloading, so only an explicit Dispose releases the
	/// bundle.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if( !disposedValue )
		{
			if( disposing )
			{
				this.UnloadVoice();
			}
			disposedValue = true;
		}
	}

	~CardListMountVoice()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
	#endregion
}
