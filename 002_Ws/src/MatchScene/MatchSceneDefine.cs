/*
 * Maps match-scene enum keys to asset bundle paths, prefab names and 3D stage names, and parents
 * 2D screens under an overlay layer. All tables are static readonly dictionaries filled once when
 * Define is first used. DicSceneAsset has no entry for NONE, START_BALLOON, START_FIRE, ENTER or
 * END, so looking those scenes up with the indexer throws KeyNotFoundException. DicStage, by
 * contrast, covers every scene listed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MatchScene
{
	public enum BUNDLE
	{
		MATCH_COMMON_BASE,
		MATCH_COMMON_SUB,
		MATCH_SCENE_BASE,
	}

	public enum ASSET
	{
		START,
		RESULT,
		MATCH_INFO,
		SCORE_INFO,
	}

	public enum LAYER
	{
		OVERLAP,
	}

	/// <summary>
	/// 試合シーンの演出1つ (どの場面を、最低何秒見せるか)
	/// </summary>
	[Serializable]
	public class MatchSceneConfig
	{
		public SCENE Scene;
		public float TimeDisp = 3.0f;
	}

	/// <summary>
	/// 試合シーンのバンドル、アセット、場面ごとの3Dステージ名
	/// </summary>
	public static class Define
	{
		public static readonly Dictionary<BUNDLE, string> DicBundle = new Dictionary<BUNDLE, string>
		{
			{ BUNDLE.MATCH_COMMON_BASE, MatchDataManager.BUNDLE_PATH_NB },
			{ BUNDLE.MATCH_COMMON_SUB, MatchDataManager.BUNDLE_PATH_NB + "_sub" },
			{ BUNDLE.MATCH_SCENE_BASE, MatchDataManager.BUNDLE_PATH_NB_2D },
		};

		/// <summary>
		/// DicAsset must stay declared above DicSceneAsset, because static field initializers run
		/// in textual order. If it moved below, DicSceneAsset would index a dictionary that is
		/// still null.
		/// </summary>
		public static readonly Dictionary<ASSET, string> DicAsset = new Dictionary<ASSET, string>
		{
			{ ASSET.START, "MatchSceneStartObj" },
			{ ASSET.RESULT, "MatchSceneResultObj" },
			{ ASSET.MATCH_INFO, MatchDataManager.ASSET_NB_MATCH_INFO },
			{ ASSET.SCORE_INFO, "ScoreInfoScrollViewObj" },
		};

		/// <summary>
		/// Only the two playback scenes share MatchPlayback and only END uses MatchQuit. Every
		/// other scene maps to Blank.
		/// </summary>
		public const string STAGE_BLANK = "Blank";
		public const string STAGE_PLAYBACK = "MatchPlayback";
		public const string STAGE_QUIT = "MatchQuit";

		/// <summary>
		/// 場面ごとの3Dステージ: 試合の再生は前後半とも MatchPlayback、終わりは MatchQuit、他は3Dなし
		/// </summary>
		public static readonly Dictionary<SCENE, string> DicStage = new Dictionary<SCENE, string>
		{
			{ SCENE.NONE, STAGE_BLANK },
			{ SCENE.SYNC, STAGE_BLANK },
			{ SCENE.START, STAGE_BLANK },
			{ SCENE.START_BALLOON, STAGE_BLANK },
			{ SCENE.START_FIRE, STAGE_BLANK },
			{ SCENE.PLAYBACK_1ST, STAGE_PLAYBACK },
			{ SCENE.HALF, STAGE_BLANK },
			{ SCENE.PLAYBACK_2ND, STAGE_PLAYBACK },
			{ SCENE.RESULT, STAGE_BLANK },
			{ SCENE.TOTAL, STAGE_BLANK },
			{ SCENE.STATS, STAGE_BLANK },
			{ SCENE.ENTER, STAGE_BLANK },
			{ SCENE.END, STAGE_QUIT },
		};

		/// <summary>
		/// 場面の画面 (MatchSceneObj) のアセット名
		/// </summary>
		public static readonly Dictionary<SCENE, string> DicSceneAsset = new Dictionary<SCENE, string>
		{
			{ SCENE.SYNC, "MatchSceneSyncObj" },
			{ SCENE.START, DicAsset[ASSET.START] },
			{ SCENE.PLAYBACK_1ST, "MatchScenePlaybackObj" },
			{ SCENE.HALF, "MatchSceneHalfObj" },
			{ SCENE.PLAYBACK_2ND, "MatchScenePlaybackObj" },
			{ SCENE.RESULT, DicAsset[ASSET.RESULT] },
			{ SCENE.TOTAL, "MatchSceneTotalObj" },
			{ SCENE.STATS, "MatchSceneStatsObj" },
		};
	}

	/// <summary>
	/// 試合シーンの2D画面の土台. 重ねて出す層 (OVERLAP) の親を持つ
	/// </summary>
	public class MatchSceneBaseObj : MonoBehaviour
	{
		/// <summary>
		/// Optional: when it is left unassigned, SetObjLayer parents objects directly under this
		/// component's own transform.
		/// </summary>
		[SerializeField]
		private Transform _LayerOverlap;

		/// <summary>
		/// The layer argument is never read; LAYER has only OVERLAP, so every object goes to the
		/// same parent. Passing false keeps the object's local position, rotation and scale
		/// relative to the new parent instead of its world pose.
		/// </summary>
		public void SetObjLayer(ref GameObject go, LAYER layer)
		{
			go.transform.SetParent(_LayerOverlap != null ? _LayerOverlap : transform, false);
		}
	}
}
