using System;
using System.Collections.Generic;
using UnityEngine;

using BGMType = Ws.SoundManager.BGM_TYPE;

namespace match.sound
{
	/// <summary>試合用サウンドBGM条件ファクトリクラス</summary>
	class MatchSoundBGMSelector
	{
		/// <summary>試合用サウンドBGM条件ファクトリ用コントローラタイプ辞書</summary>
		private static Dictionary<Type, Type> g_ctrls = new Dictionary<Type, Type>()
		{
			{ typeof(MatchSoundSimpleBGMSelectorConfig), typeof(SimpleBGMSelector) },
		};

		/// <summary>コンストラクタ</summary>
		public MatchSoundBGMSelector()
		{
		}

		/// <summary>エラー出力を発行する</summary>
		/// <param name="format">エラー文のフォーマット</param>
		/// <param name="args">記述引数</param>
		[System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
		protected static void ERROR(string format, params object[] args)
		{
#if MATCH_ENABLE_LOG
			Debug.LogErrorFormat(format, args);
#endif
		}

		/// <summary>試合用サウンドBGM条件を生成</summary>
		/// <param name="selectorType">試合用サウンドBGM条件コントローラタイプ</param>
		/// <param name="config">構成</param>
		/// <returns>試合用サウンドBGM条件コントローラ</returns>
		private static IMatchSoundBGMSelector Create(Type selectorType, MatchSoundBGMSelectorConfig config)
		{
			if (config == null) { return (new ErrorBGMSelector()); }
			if (selectorType == null) { return (new ErrorBGMSelector()); }

			var args = new object[] { config };
			IMatchSoundBGMSelector ctrl = Activator.CreateInstance(selectorType, args) as IMatchSoundBGMSelector;
			if (ctrl == null) { return (new ErrorBGMSelector()); }

			return (ctrl);
		}

		/// <summary>試合用サウンドBGM条件を生成</summary>
		/// <param name="config">構成</param>
		/// <returns>試合用サウンドBGM条件コントローラ</returns>
		public static IMatchSoundBGMSelector Create(MatchSoundBGMSelectorConfig config)
		{
			if (config == null) return (null);

			Type selectorType;
			if (g_ctrls.TryGetValue(config.GetType(), out selectorType))
			{
				return (MatchSoundBGMSelector.Create(selectorType, config));
			}

			string TYPE_PREFIX = "MatchSound"; // Remind Config name prefix
			string TYPE_SUFFIX = "Config"; // Remind Config name suffix
			string configTypeName = config.GetType().Name;
			if ((!configTypeName.StartsWith(TYPE_PREFIX)) ||
				(!configTypeName.EndsWith(TYPE_SUFFIX)))
			{
			    return (new ErrorBGMSelector());
			}

			string controllerTypeName =
				configTypeName.Substring(TYPE_PREFIX.Length,
											configTypeName.Length - (TYPE_PREFIX.Length + TYPE_SUFFIX.Length));
			selectorType = System.Type.GetType("match.sound." + controllerTypeName);
			MatchSoundBGMSelector.g_ctrls[config.GetType()] = selectorType;

			return (MatchSoundBGMSelector.Create(selectorType, config));
		}
	}

	/// <summary>試合用サウンドBGMの条件構成抽象クラス</summary>
	abstract class MatchSoundBGMSelectorConfig : DisposableScriptableObject
	{
		/// <summary>コンストラクタ</summary>
		protected MatchSoundBGMSelectorConfig()
		{
		}
	}

	/// <summary>条件判定の大事故が発生した場合のBGM</summary>
	class ErrorBGMSelector : IMatchSoundBGMSelector
	{
		/// <summary>コンストラクタ</summary>
		public ErrorBGMSelector()
		{
		}

		/// <summary>再生すべきBGM</summary>
		/// <returns>None</returns>
		public BGMType BGM
		{
			get { return BGMType.None; }
		}
	}
}
