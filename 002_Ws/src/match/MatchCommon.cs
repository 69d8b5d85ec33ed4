/*
 * Holds the match-wide shared state as one static instance. Init creates it, other code reads it
 * through Common, and Quit clears and disposes it. None of the public fields are assigned here, so
 * each stays null until set elsewhere.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace match
{
	[Serializable]
	internal class MatchCommon : BaseClass
	{
		public playback.MatchPlaybackManager PlaybackManager;
		public ai.AI AI;
		public PlayerAnimationDB AnimationDB;
		public MatchConfig MatchConfig;
		public MatchPlaybackConfig Config;
        public stats.MatchStats Stats;
        public match.data.MatchData Data;
        public stage.MatchStageDB StageDB;
        public panel.MatchPanelDB PanelDB;
        public match.effect.MatchEffectDB EffectDB;
        public match.camera.MatchCameraDB CameraDB;
        public match.cutscene.CutSceneDB CutSceneDB;
        public match.skill.MatchSkillEffectDB SkillEffectDB;
        public MatchLocalSaveData LocalSaveData;

		/// <summary>
		/// Root folder for bundled assets; the other constants are built from it at compile time,
		/// e.g. MatchDataDir is Assets/BundleData/Match/3D/.
		/// </summary>
		public const string DataDir = "Assets/BundleData/";
		public const string AssetDataDir = DataDir + "3D/";
		public const string MatchDataDir = DataDir + "Match/3D/";
		public const string SoundDataDir = DataDir + "Sound/";

		/// <summary>
		/// Backing store for Common; null means there is no active match state, which is exactly
		/// what IsUsed reports.
		/// </summary>
		private static MatchCommon g_common = null;
		/// <summary>
		/// Private, so Init is the only way to create an instance.
		/// </summary>
		private MatchCommon() {}

        public Transform RootTransform {
            get; set;
        }

        public Camera Camera {
            get; set;
        }

		public static MatchCommon Common{
			get{
				return g_common;
			}
			private set{
				g_common = value;
			}
		}

		public override void Dispose()
		{
			Util.Dispose(ref PlaybackManager);
			Util.Dispose(ref AI);
			Util.Dispose(ref AnimationDB);
			Util.Dispose(ref MatchConfig);
            Util.Dispose(ref Stats);
            Util.Dispose(ref Data);
			base.Dispose();
		}

		/// <summary>
		/// Sets Common to a fresh instance with all fields null; an instance that was already there
		/// is replaced, not disposed.
		/// </summary>
		public static void Init()
		{
			var common = new MatchCommon();
			Common = common;
		}

		public static void Quit()
		{
			// Common is cleared before disposal, so any code reached during Dispose that reads
			// Common or IsUsed sees no active match.
			var common = Common;
			Common = null;
			Util.Dispose(ref common);
		}

		public static bool IsUsed()
		{
			return g_common != null;
		}
	}
}
