/*
 * Lets a Unity asset, created from the editor menu, pick one BGM type; the selector built from it
 * copies that value once and always reports it.
 */
using UnityEngine;
using Ws;

namespace match.sound
{
	// ただその場所のBGMを鳴らすだけのもの
	class SimpleBGMSelector : IMatchSoundBGMSelector
	{
		public SoundManager.BGM_TYPE BGM { get; private set; }

		public SimpleBGMSelector(MatchSoundSimpleBGMSelectorConfig config)
		{
			BGM = config.BGM;
		}
	}

	[CreateAssetMenu(fileName="new - SimpleBGMSelector", menuName = "Wscs/Match/サウンド/BGM設定")]
	class MatchSoundSimpleBGMSelectorConfig : MatchSoundBGMSelectorConfig
	{
		public SoundManager.BGM_TYPE BGM;
	}
}
