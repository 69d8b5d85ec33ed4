// Stand-in for the rest of the AVPro Video player (RenderHeads.Media.AVProVideo; the first commit
// holds its enums and interfaces, so this file is compiled into the game assembly beside them):
// a movie file opens, plays (first frame one frame after it starts) and finishes on the next
// frame, firing the player's events; nothing is decoded or drawn.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProVideo
{
	public interface IMediaControl
	{
		bool IsFinished();
	}

	public class MediaPlayerEvent
	{
		public enum EventType
		{
			MetaDataReady,
			ReadyToPlay,
			Started,
			FirstFrameReady,
			FinishedPlaying,
			Closing,
			Error,
		}

		private readonly List<Action<MediaPlayer, EventType, ErrorCode>> m_listeners = new List<Action<MediaPlayer, EventType, ErrorCode>>();

		public void AddListener(Action<MediaPlayer, EventType, ErrorCode> listener)
		{
			m_listeners.Add(listener);
		}

		public void Invoke(MediaPlayer player, EventType eventType, ErrorCode code)
		{
			foreach (var listener in m_listeners.ToArray())
			{
				listener(player, eventType, code);
			}
		}
	}

	public class MediaPlayer : MonoBehaviour
	{
		public enum FileLocation
		{
			AbsolutePathOrURL,
		}

		private enum State
		{
			Closed,
			Opened,
			Started,
			Playing,
			Finished,
		}

		private sealed class Control_ : IMediaControl
		{
			public State State;

			public bool IsFinished() { return State == State.Finished; }
		}

		private readonly MediaPlayerEvent m_events = new MediaPlayerEvent();
		private readonly Control_ m_control = new Control_();

		public MediaPlayerEvent Events { get { return m_events; } }

		public IMediaControl Control { get { return m_control; } }

		public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
		{
			CloseVideo();
			if (!File.Exists(path))
			{
				m_events.Invoke(this, MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
				return false;
			}
			m_control.State = State.Opened;
			m_events.Invoke(this, MediaPlayerEvent.EventType.MetaDataReady, ErrorCode.None);
			m_events.Invoke(this, MediaPlayerEvent.EventType.ReadyToPlay, ErrorCode.None);
			if (autoPlay)
			{
				Play();
			}
			return true;
		}

		public void Play()
		{
			if (m_control.State == State.Opened)
			{
				m_control.State = State.Started;
				m_events.Invoke(this, MediaPlayerEvent.EventType.Started, ErrorCode.None);
			}
		}

		/// <summary>Pauses: a started movie waits for Play again.</summary>
		public void Stop()
		{
			if (m_control.State == State.Started || m_control.State == State.Playing)
			{
				m_control.State = State.Opened;
			}
		}

		public void CloseVideo()
		{
			if (m_control.State != State.Closed)
			{
				m_control.State = State.Closed;
				m_events.Invoke(this, MediaPlayerEvent.EventType.Closing, ErrorCode.None);
			}
		}

		void Update()
		{
			if (m_control.State == State.Started)
			{
				m_control.State = State.Playing;
				m_events.Invoke(this, MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None);
			}
			else if (m_control.State == State.Playing)
			{
				m_control.State = State.Finished;
				m_events.Invoke(this, MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
			}
		}
	}

	/// <summary>Shows a MediaPlayer's frames on a uGUI graphic (nothing is drawn here).</summary>
	public class DisplayUGUI : MaskableGraphic
	{
		public MediaPlayer _mediaPlayer;
	}
}
