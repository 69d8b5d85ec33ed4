/*
 * Plays sound effects by label through USnd.AudioManager and keeps at most one BGM clip registered
 * at a time, all in static state hosted by the singleton. PlayBgm stops the current BGM and starts
 * a coroutine. When the label differs from the loaded one, the coroutine clears the old clip,
 * loads the new one from the BGM asset bundle and registers it. It plays the clip only if no other
 * request came in meanwhile. StopBgm keeps the clip loaded, and ClearBgmLabel frees it.
 */
using System.Collections;
using UnityEngine;
using USnd;
using AssetBundles;

namespace Ws
{
	/// <summary>
	/// サウンド管理.
	/// SE はラベル名(SE_*)で USnd.AudioManager.Play に渡して鳴らす.
	/// BGM は種類ごとのクリップをアセットバンドルから読み込んで 1 曲だけ再生する.
	/// </summary>
	public class SoundManager : SingletonMonoBehaviour<SoundManager>
	{
		/// <summary>
		/// BGM の種類. ラベル名は "bgm_" + 種類名の小文字.
		/// </summary>
		public enum BGM_TYPE
		{
			/// <summary>
			/// None means no BGM: PlayBgm with None only stops the current one.
			/// </summary>
			None,
			MainMenu,
			EditMode,
			ElevenMatch,
			MatchResult,
			RtgVictory,
			TMFinalist,
			LimitBreak1,
			LimitBreak2,
			LimitBreak3,
			LimitBreak4,
		}

		const string BGM_BUNDLE = "ws/sound/ws_sound_bgm";

		// SE ラベル
		public const string SE_CANCEL = "se_cancel";
		public const string SE_CARD_GET = "se_card_get";
		public const string SE_CARD_MARK = "se_card_mark";
		public const string SE_CARD_UNMARK = "se_card_unmark";
		public const string SE_EP_GAUGE_LOOP = "se_ep_gauge_loop";
		public const string SE_EP_NORMA = "se_ep_norma";
		public const string SE_GAME_CLEAR = "se_game_clear";
		public const string SE_GAME_START = "se_game_start";
		public const string SE_GC_EXP1 = "se_gc_exp1";
		public const string SE_GC_FALL1 = "se_gc_fall1";
		public const string SE_GC_FLASH1 = "se_gc_flash1";
		public const string SE_GC_FLY1 = "se_gc_fly1";
		public const string SE_GC_GHEER1_LOOP = "se_gc_gheer1_loop";
		public const string SE_GC_GHEER2 = "se_gc_gheer2";
		public const string SE_GC_ITEM_BEFORE1 = "se_gc_item_before1";
		public const string SE_GC_ITEM_GET1 = "se_gc_item_get1";
		public const string SE_GC_KICK1 = "se_gc_kick1";
		public const string SE_GC_MOVE1 = "se_gc_move1";
		public const string SE_ITEM_GET = "se_item_get";
		public const string SE_LB_CARD_HIT = "se_lb_card_hit";
		public const string SE_LB_CHAIN = "se_lb_chain";
		public const string SE_LB_CUTIN = "se_lb_cutin";
		public const string SE_LB_DRIBBLE1 = "se_lb_dribble1";
		public const string SE_LB_DRIBBLE2 = "se_lb_dribble2";
		public const string SE_LB_ENERGY = "se_lb_energy";
		public const string SE_LB_FLASH = "se_lb_flash";
		public const string SE_LB_HEARTBEAT = "se_lb_heartbeat";
		public const string SE_LB_KIRA1 = "se_lb_kira1";
		public const string SE_LB_KIRA2 = "se_lb_kira2";
		public const string SE_LB_NUMBER = "se_lb_number";
		public const string SE_LB_RUN1 = "se_lb_run1";
		public const string SE_LB_RUN2 = "se_lb_run2";
		public const string SE_LB_SENSE = "se_lb_sense";
		public const string SE_LB_SPIN1 = "se_lb_spin1";
		public const string SE_LB_SPIN2 = "se_lb_spin2";
		public const string SE_LB_SPIN3 = "se_lb_spin3";
		public const string SE_LB_TAP = "se_lb_tap";
		public const string SE_LB_UNLOCK = "se_lb_unlock";
		public const string SE_LB_WHISTLE = "se_lb_whistle";
		public const string SE_LEVEL_GUAGE_LOOP = "se_level_guage_loop";
		public const string SE_LEVEL_UP = "se_level_up";
		public const string SE_LEVEL_UP2 = "se_level_up2";
		public const string SE_MATCH_START = "se_match_start";
		public const string SE_NG = "se_ng";
		public const string SE_NOTIFICATION = "se_notification";
		public const string SE_OK = "se_ok";
		public const string SE_RECOVER = "se_recover";
		public const string SE_RM_CHALLENGE_FAIL01 = "se_rm_challenge_fail01";
		public const string SE_RM_CHALLENGE_IN01 = "se_rm_challenge_in01";
		public const string SE_RM_FIRE01 = "se_rm_fire01";
		public const string SE_RM_PAPER01 = "se_rm_paper01";
		public const string SE_RM_WHOOSH01 = "se_rm_whoosh01";
		public const string SE_RTG_RANK_FLASH01 = "se_rtg_rank_flash01";
		public const string SE_RTG_RANK_HIT01 = "se_rtg_rank_hit01";
		public const string SE_RTG_STAGE_START = "se_rtg_stage_start";
		public const string SE_RTG_TYPING01 = "se_rtg_typing01";
		public const string SE_RTG_TYPING02 = "se_rtg_typing02";
		public const string SE_SELECT = "se_select";
		public const string SE_SP_UNLOCK01 = "se_sp_unlock01";
		public const string SE_SWITCH = "se_switch";
		public const string SE_TM_DRUM_ROLL01 = "se_tm_drum_roll01";
		public const string SE_TM_PAPER02 = "se_tm_paper02";
		public const string SE_TM_PAPER03 = "se_tm_paper03";
		public const string SE_WINDOW_CLOSE = "se_window_close";
		public const string SE_WINDOW_OPEN = "se_window_open";

		/// <summary>
		/// These fields are static, so they describe the one BGM shared by the whole game; the
		/// singleton only runs the coroutines.
		/// </summary>
		static bool s_initialized = false;
		/// <summary>
		/// The last requested type, reset to None by StopBgm; playBgmProc compares it to drop
		/// outdated requests.
		/// </summary>
		static BGM_TYPE s_bgmType = BGM_TYPE.None;
		static string s_bgmLabel = null;		// クリップを読み込み済みの BGM ラベル
		static bool s_bgmLoading = false;
		static bool s_clearing = false;

		void Awake()
		{
			if( !SetupUniqueComponent() )
			{
				return;
			}
		}

		void Start()
		{
			SetVolume();
			// Volumes are applied before the flag is set, so IsInitialized returning true means
			// the saved volumes are in effect.
			s_initialized = true;
		}

		public static bool IsInitialized()
		{
			return s_initialized;
		}

		/// <summary>
		/// 保存されている音量とミュートを各カテゴリに設定する.
		/// </summary>
		public static void SetVolume()
		{
			// A muted category gets volume 0 while its saved level is left untouched, so unmuting
			// restores that level.
			AudioManager.SetMasterVolume( "BGM", LocalSaveData.LoadBgmMute() ? 0f : LocalSaveData.LoadBgmVolume(), -1 );
			AudioManager.SetMasterVolume( "SE_SYSTEM", LocalSaveData.LoadSeMute() ? 0f : LocalSaveData.LoadSeVolume(), -1 );
			AudioManager.SetMasterVolume( "SE_MATCH", LocalSaveData.LoadStadiumMute() ? 0f : LocalSaveData.LoadStadiumVolume(), -1 );
			AudioManager.SetMasterVolume( "VOICE", LocalSaveData.LoadVoiceMute() ? 0f : LocalSaveData.LoadVoiceVolume(), -1 );
		}

		/// <summary>
		/// BGM を再生する. 同じ BGM が鳴っていればそのまま.
		/// </summary>
		public static void PlayBgm( BGM_TYPE type )
		{
			// Only the same type that is actually playing is left alone; the same type after
			// StopBgm starts again and reuses the loaded clip.
			if( type == s_bgmType && IsBgmPlaying() )
			{
				return;
			}
			// StopBgm resets s_bgmType to None, so the new type is stored after it.
			StopBgm();
			s_bgmType = type;
			if( type != BGM_TYPE.None )
			{
				Instance.StartCoroutine( playBgmProc( type ) );
			}
		}

		static IEnumerator playBgmProc( BGM_TYPE type )
		{
			// Example: LimitBreak1 gives "bgm_limitbreak1" and MainMenu gives "bgm_mainmenu".
			string label = "bgm_" + type.ToString().ToLower();
			s_bgmLoading = true;
			if( s_bgmLabel != label )
			{
				// The old clip is fully removed before the new one is added, which keeps at most
				// one BGM clip registered.
				yield return clearBgmProc();
				AssetBundleLoadAssetOperation op = AsBundleManager.LoadAssetAsync( BGM_BUNDLE, label, typeof( AudioClip ) );
				yield return op;
				AudioClip clip = op.GetAsset<AudioClip>();
				// If the asset did not load, s_bgmLabel stays null after the clear and nothing is
				// played below.
				if( clip != null )
				{
					AudioManager.AddAudioClip( clip );
					AudioManager.SetAudioClipToLabel( label );
					s_bgmLabel = label;
				}
			}
			s_bgmLoading = false;
			// 読み込み中に別の BGM が要求されていたら鳴らさない.
			if( s_bgmType == type && s_bgmLabel == label )
			{
				// Example: PlayBgm(MainMenu) followed by PlayBgm(EditMode) during the load leaves
				// s_bgmType at EditMode, so the first coroutine skips Play.
				AudioManager.Play( label );
			}
		}

		public static void StopBgm()
		{
			s_bgmType = BGM_TYPE.None;
			// Stopping keeps the clip registered, so s_bgmLabel survives and a later PlayBgm of
			// the same type skips loading.
			if( s_bgmLabel != null )
			{
				AudioManager.StopLabel( s_bgmLabel );
			}
		}

		public static bool IsBgmPlaying()
		{
			// False while no clip is loaded, including during a BGM load.
			return s_bgmLabel != null && AudioManager.IsPlayingLabel( s_bgmLabel );
		}

		public static bool IsPlayBgmLoading()
		{
			return s_bgmLoading;
		}

		/// <summary>
		/// 読み込んだ BGM のクリップを破棄する. 終わるまで IsClearedBusy が true.
		/// </summary>
		public static void ClearBgmLabel()
		{
			StopBgm();
			// StopBgm runs first, so s_bgmType is None and a BGM still loading in parallel will
			// not start playing.
			Instance.StartCoroutine( clearBgmProc() );
		}

		public static bool IsClearedBusy()
		{
			return s_clearing;
		}

		static IEnumerator clearBgmProc()
		{
			// With nothing loaded it returns at once without setting s_clearing, so IsClearedBusy
			// stays false.
			if( s_bgmLabel == null )
			{
				yield break;
			}
			s_clearing = true;
			string label = s_bgmLabel;
			// s_bgmLabel is cleared before the wait, so IsBgmPlaying and playBgmProc already treat
			// the clip as gone while it is released.
			s_bgmLabel = null;
			AudioManager.StopLabel( label );
			// The clip is removed only once AudioManager allows removal for the stopped label.
			yield return new WaitWhile( () => !AudioManager.CanRemoveLabel( label ) );
			AudioManager.RemoveAudioClip( label );
			AudioManager.UnsetAudioClipToLabel( label );
			s_clearing = false;
		}

		/// <summary>
		/// 鳴っている音を全て止める.
		/// </summary>
		public static void Reset()
		{
			// BGM is stopped by its label rather than by category, and its clip stays loaded.
			StopBgm();
			AudioManager.StopCategory( "SE_SYSTEM" );
			AudioManager.StopCategory( "SE_MATCH" );
			AudioManager.StopCategory( "VOICE" );
		}
	}
}
