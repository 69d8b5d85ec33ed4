/*
 * Holds one match.MatchConfig, with its playback config and empty match data, from before a match
 * until DestroyMatchConfig disposes it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// マッチの設定(match.MatchConfig)の管理.
/// 試合の前に設定を作って保持し、3D 試合(Match3DManager)に渡す. シーンが変わる時に破棄する.
/// 設定の中身(チーム, モデル, AI)は試合のデータを扱う側が埋める.
/// </summary>
class MatchConfigManager : SingletonMonoBehaviour<MatchConfigManager>
{
	match.MatchConfig _config = null;

	void Awake()
	{
		if( !SetupUniqueComponent() )
		{
			return;
		}
	}

	public match.MatchConfig GetMatchConfig()
	{
		return _config;
	}

	/// <summary>
	/// 先読み(ボールとスタジアムのモデルの読み込み)用の設定を作る.
	/// </summary>
	public IEnumerator SetMatchConfigPrefetch()
	{
		create();
		yield break;
	}

	/// <summary>
	/// 試合用の設定を作る. 先読みで作ったものがあればそれを使う.
	/// </summary>
	public IEnumerator SetMatchConfig()
	{
		create();
		yield break;
	}

	void create()
	{
		// A config that already exists, for example one made by the prefetch step, is kept, so
		// running both coroutines builds it only once.
		if( _config != null )
		{
			return;
		}
		_config = ScriptableObject.CreateInstance<match.MatchConfig>();
		_config.PlaybackConfig = ScriptableObject.CreateInstance<match.MatchPlaybackConfig>();
		_config.MatchData = new match.data.MatchData();
	}

	public void DestroyMatchConfig()
	{
		if( _config != null )
		{
			_config.Dispose();
			// Cleared so that the next create call makes a new config.
			_config = null;
		}
	}
}
