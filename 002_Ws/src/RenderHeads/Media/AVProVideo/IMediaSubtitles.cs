namespace RenderHeads.Media.AVProVideo
{
	using UnityEngine;

	/// <summary>
	/// Interface to be implemented for all media subtitle producers.
	/// Used interface not abstract base class so that concrete classes can have another base class.
	/// </summary>
	public interface IMediaSubtitles
	{
		/// <summary>
		/// Loads the subtitles from SRT data
		/// </summary>
		/// <param name="data">SRT data</param>
		/// <returns>True if loaded successfully</returns>
		bool LoadSubtitlesSRT(string data);

		/// <summary>
		/// Gets the index of the active subtitle
		/// </summary>
		/// <returns></returns>
		int GetSubtitleIndex();

		/// <summary>
		/// Text of the subtitle at the index returned by GetSubtitleIndex.
		/// </summary>
		string GetSubtitleText();
	}
}
