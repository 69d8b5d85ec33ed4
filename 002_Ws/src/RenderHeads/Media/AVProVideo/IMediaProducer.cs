namespace RenderHeads.Media.AVProVideo
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Interface to be implemented for all media producers.
	/// Used interface not abstract base class so that concrete classes can have another base class.
	/// </summary>
	public interface IMediaProducer
	{
		/// <summary>
		/// Number of textures for the current video.
		/// </summary>
		/// <returns>The number of textures.</returns>
		int GetTextureCount();

		/// <summary>
		/// Gets the texture for the specified index.
		/// </summary>
		/// <param name="index">Index.</param>
		Texture GetTexture(int index = 0);

		/// <summary>
		/// Gets the frame count for the current video.
		/// </summary>
		/// <returns>The texture frame count.</returns>
		int GetTextureFrameCount();

		/// <summary>
		/// Whether the texture requires a vertical flip.
		/// </summary>
		/// <returns><c>true</c>, if the texture must be flipped vertically, <c>false</c> otherwise.</returns>
		bool RequiresVerticalFlip();

		/// <summary>
		/// Timestamp of the texture currently returned by GetTexture, usable to tell whether the
		/// frame has changed since the last read.
		/// </summary>
		long GetTextureTimeStamp();
	}
}
