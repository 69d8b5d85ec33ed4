/*
 * Stores match options as JSON under one PlayerPrefs key; Load falls back to everything on except
 * double speed when nothing is saved.
 */
using System;
using UnityEngine;

namespace match
{
	/// <summary>
	/// 試合のオプション (音、スタンプ、倍速). 端末に保存する. 値の型なので代入で控えが取れる
	/// </summary>
	[Serializable]
	public struct MatchLocalSaveData
	{
		private const string Key = "match/LocalSaveData";

		public bool EnableBGM;
		public bool EnableSE;
		public bool EnableStadiumSound;
		public bool EnableVoice;
		public bool EnableStamp;
		public bool EnableDoubleSpeedPlayback;

		public static MatchLocalSaveData Load()
		{
			string json = PlayerPrefs.GetString(Key, string.Empty);
			if (string.IsNullOrEmpty(json))
			{
				return new MatchLocalSaveData
				{
					EnableBGM = true,
					EnableSE = true,
					EnableStadiumSound = true,
					EnableVoice = true,
					EnableStamp = true,
					EnableDoubleSpeedPlayback = false,
				};
			}
			// JsonUtility leaves fields that are absent from the stored JSON at false, not at the
			// defaults above.
			return JsonUtility.FromJson<MatchLocalSaveData>(json);
		}

		public void Save()
		{
			// Only the public bool fields are written; the const Key is not serialized.
			PlayerPrefs.SetString(Key, JsonUtility.ToJson(this));
			PlayerPrefs.Save();
		}
	}
}
