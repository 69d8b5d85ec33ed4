/*
 * Records match playback into ring buffers serialized with the ScriptableObject so it can be
 * replayed. A recorder calls BeginFrame, then the Set methods for ball, players, camera and
 * texture animation, which write into the slot at m_current, then EndFrame to publish it as the
 * newest frame. Events go into a separate ring through SetEvent. On playback, FindFrameData
 * locates the two recorded frames around a time with an interpolation factor, and GetEventData
 * returns events in a time window. CorrectPlayerPosX shifts a player's recorded X positions.
 * Capacities must be set before recording, and Clear resets positions without reallocating.
 */
using UnityEngine;
using System.Collections.Generic;

namespace match.replay {
	/*----------------------------------------------*/
	internal class ReplayData : DisposableScriptableObject {
		/// <summary>
		/// Players are stored flat as side * 18 + number, matching the 36 slots allocated per
		/// frame.
		/// </summary>
		private const int SidePlayerCount = 18;

		public match.camera.MatchCameraManConfig CameraConfig {
			get {
				return m_cameraConfig;
			}
		}
		public int CameraNo {
			get {
				return m_cameraNo;
			}
		}
		[SerializeField]
		[HideInInspector]
		private ReplayFrameData[] m_data;
		[SerializeField]
		[HideInInspector]
		private int				m_top;
		[SerializeField]
		[HideInInspector]
		private int				m_tail;
		[SerializeField]
		[HideInInspector]
		private int				m_current;

		[SerializeField]
		[HideInInspector]
		private match.camera.MatchCameraManConfig m_cameraConfig;
		[SerializeField]
		[HideInInspector]
		private int              m_cameraNo;

		[SerializeField]
		[HideInInspector]
		private EventReplayData[]	m_eventData;
		[SerializeField]
		[HideInInspector]
		private int					m_eventTop;
		[SerializeField]
		[HideInInspector]
		private int					m_eventTail;

		[System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
		private static void LOG(string format, params object[] args) {
		}
		[System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
		private static void ERROR(string format, params object[] args) {
		}

		private ReplayData() {
		}

		public int FrameCapacity {
			set {
				// One extra slot is allocated because the slot at m_tail never holds a live frame:
				// frames occupy tail+1 through top. Setting this does not reset the indices.
				m_data = new ReplayFrameData[value + 1];
				for (int i = 0; i < m_data.Length; i++) {
					m_data[i] = new ReplayFrameData();
				}
			}
		}
		public int EventCapacity {
			set {
				// Events occupy m_eventTail up to but excluding m_eventTop, so one slot stays free
				// to tell a full ring from an empty one.
				m_eventData = new EventReplayData[value + 1];
				for (int i = 0; i < m_eventData.Length; i++) {
					m_eventData[i] = new EventReplayData();
				}
			}
		}

		public void Clear() {
			m_top			= 0;
			m_tail			= 0;
			m_current		= 0;
			// Also restarts the FindFrameData search from the oldest frame.
			m_lastFoundFrameNo = 0;
			m_eventTop		= 0;
			m_eventTail		= 0;
		}
		public int FrameCount {
			get {
				int top = m_top;
				int tail = m_tail;
				// Unwraps when the ring has wrapped. Example with 5 slots: top 1 and tail 2 give 1
				// + 5 - 2 = 4 frames.
				if (tail > top) {
					top += m_data.Length;
				}
				return top - tail;
			}
		}
		public ReplayFrameData GetFrameData(int no) {
			// Index 0 is the oldest frame, at the slot after m_tail; the modulo wraps around the
			// ring.
			no++;
			no+=m_tail;
			return m_data[no % m_data.Length];
		}

		public void SetCameraConfig(match.camera.MatchCameraManConfig config) {
			m_cameraConfig = config;
		}
		public void SetCameraNo(int no) {
			m_cameraNo = no;
		}
		
		public void BeginFrame(float time) {
			int top = m_top;
			int tail = m_tail;

			top++;
			if (top >= m_data.Length) {
				top = 0;
			}
			m_current = top;
			// When the ring is full, the oldest frame is dropped by advancing m_tail now, before
			// EndFrame, so FrameCount reads one lower until EndFrame publishes the new top.
			if (tail == top) {
				tail++;
				if (tail >= m_data.Length) {
					tail = 0;
				}
				m_tail = tail;
			}
			// Only Time is reset; other fields keep whatever the reused slot held until the Set
			// methods overwrite them.
			m_data[top].Time = time;
		}

		public void EndFrame() {
			m_top = m_current;
		}

		public void SetBall(Vector3 position, Quaternion rotation) {
			m_data[m_current].Ball.Position = position;
			m_data[m_current].Ball.Rotation = rotation;
		}

		public void SkipPlayer(PlayerID playerId) {
			m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].Valid = false;
		}

		public void SetPlayer(PlayerID playerId, Vector3 position, float rotation, anim3d.Anim3DPlayer anim, anim3d.Anim3DPlayer blendAnim, float blendWeight) {
			m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].Valid = true;
			m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].Position = position;
			m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].Rotation = rotation;
			// Head control is cleared here and set again only by SetPlayerLookAt, which must
			// therefore come after SetPlayer in the same frame.
			m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].HeadControl = false;
			if (anim == null || anim.CurrentAnim == null) {
				m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].Anim = null;
				m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].BlendAnim = null;
			} else {
				m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].Anim = anim.CurrentAnim;
				m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].AnimTime = anim.CurrentTime;
				m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].AnimMirror = anim.CurrentIsMirror;
				// A missing blend animation or a weight of zero or less records no blend.
				if (blendAnim == null || blendAnim.CurrentAnim == null || blendWeight <= 0.0f) {
					m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].BlendAnim = null;
				} else {
					m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].BlendAnim = blendAnim.CurrentAnim;
					m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].BlendAnimTime = blendAnim.CurrentTime;
					m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].BlendAnimMirror = blendAnim.CurrentIsMirror;
					m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].BlendWeight = blendWeight;
				}
			}
		}

		public void SetPlayerLookAt(PlayerID playerId, Quaternion headRotation) {
			m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].HeadControl = true;
			m_data[m_current].Players[(int)playerId.Side * SidePlayerCount + playerId.No].HeadRotation = headRotation;
		}

		public void SetCamera(Vector3 position, Vector3 lookAt) {
			m_data[m_current].Camera.Position = position;
			m_data[m_current].Camera.LookAt = lookAt;
		}

		public void SetTexAnim(float time) {
			m_data[m_current].TexAnim.Time = time;
		}

		public void SetEvent(float time, EventType type, PlayerID playerId, long data = 0) {
			EventReplayData[] events		= m_eventData;
			int               eventTop      = m_eventTop;
			events[eventTop].Time           = time;
			events[eventTop].Type           = type;
			events[eventTop].PlayerID       = playerId;
			events[eventTop].Data1          = data;
			m_eventTop++;
			if (m_eventTop >= events.Length) {
				m_eventTop = 0;
			}
			// When the ring is full, advancing the tail drops the oldest event, whose slot the
			// next call writes.
			if (m_eventTail == m_eventTop) {
				m_eventTail++;
				if (m_eventTail >= events.Length) {
					m_eventTail = 0;
				}
			}
		}

		public void SetEvent(float time, EventType type) {
			SetEvent(time, type, PlayerID.InvalidID, 0);
		}

		public List<EventReplayData> GetEventData(float startTime, float endTime) {
			List<EventReplayData> events = new List<EventReplayData>();
			EventReplayData[]     buff   = m_eventData;
			if (m_top < 0 || m_eventTop >= buff.Length) {
				return events;
			}
			int i = m_eventTail;
			while (i != m_eventTop) {
				// The window excludes startTime and includes endTime, so back-to-back windows
				// never report an event twice.
				if (startTime < buff[i].Time && buff[i].Time <= endTime) {
					events.Add(buff[i]);
				}
				i++;
				if (i >= buff.Length) {
					i = 0;
				}
			}
			return events;
		}

		/// <summary>
		/// Search hint for FindFrameData, an index counted from the oldest frame; it is not
		/// serialized.
		/// </summary>
		private int	m_lastFoundFrameNo;
		/// <summary>
		/// 指定時間の前後のフレームデータを取得
		/// </summary>
		/// <param name="time">時間</param>
		/// <param name="prevFrameData">前フレーム</param>
		/// <param name="postFrameData">後フレーム</param>
		/// <returns>0=前フレーム、1=後フレーム</returns>
		public float FindFrameData(float time, out ReplayFrameData prevFrameData, out ReplayFrameData postFrameData) {
			// Scans linearly from the last found frame, forward when that frame is not after time
			// and backward otherwise. Example with frames at 0.0, 0.1 and 0.2 and hint 0: time
			// 0.15 stops at index 2, stores hint 1 and returns (0.15-0.1)/(0.2-0.1) = 0.5.
			int lastFoundFrameNo = m_lastFoundFrameNo;
			int count = FrameCount;
			var curr = GetFrameData(lastFoundFrameNo);
			var next = curr;
			if (curr.Time <= time) {
				//未来へ
				for (int i = lastFoundFrameNo + 1; i < count; i++) {
					next = GetFrameData(i);
					if (time <= next.Time) {
						m_lastFoundFrameNo = i - 1;
						break;
					}
					curr = next;
				}
			} else {
				//過去へ
				for (int i = lastFoundFrameNo - 1; i >= 0; i--) {
					curr = GetFrameData(i);
					if (curr.Time <= time) {
						m_lastFoundFrameNo = i;
						break;
					}
					next = curr;
				}
			}
			float prevTime	= curr.Time;	// 前
			float postTime	= next.Time;	// 後
			// A time before the first frame or after the last leaves curr and next on the same end
			// frame, which fails this test and yields -1 with null outputs.
			if (time < prevTime || postTime < time) {
				prevFrameData	= null;
				postFrameData	= null;
				return -1;
			}
			prevFrameData	= curr;
			postFrameData	= next;
			float t;
			// Equal times mean both refer to the same frame or a zero-length gap; 1 picks the
			// later one.
			if (prevTime == postTime) {
				t = 1.0f;
			} else {
				t = (time - prevTime) / (postTime - prevTime);
			}
			return t;
		}

		public void CorrectPlayerPosX(float time, PlayerID playerId, float x0, float x1) {
			ReplayFrameData prev;
			ReplayFrameData post;
			float alpha = FindFrameData(time, out prev, out post);
			if (alpha < 0) {
				return;
			}
			int idx = (int)playerId.Side * SidePlayerCount + playerId.No;
			Vector3 cp = Vector3.LerpUnclamped(prev.Players[idx].Position, post.Players[idx].Position, alpha);
			float diff = 0;
			float x0t, x1t;
			// Bounds may be given in either order.
			if (x0 < x1) {
				x0t = x0;
				x1t = x1;
			} else {
				x0t = x1;
				x1t = x0;
			}
			// The shift moves the player back onto the nearest bound.
			if (cp.x < x0t) {
				diff = x0t - cp.x;
			} else if (x1t < cp.x) {
				diff = x1t - cp.x;
			} else {
				return;
			}
			// The shift applies to every slot, including those outside the live range, so the
			// whole recorded track moves by the same amount. Example: bounds -5 and 5 with an
			// interpolated X of 7 give diff -2.
			for (int i = 0; i < m_data.Length; i++) {
				m_data[i].Players[idx].Position.x += diff;
			}
		}
	}

	/// <summary>
	/// フレーム情報（再生用
	/// </summary>
	[System.Serializable]
	internal class ReplayFrameData {
		public float                 Time;
		public CameraReplayData      Camera;
		public BallReplayData        Ball;
		public PlayerReplayData[]    Players;
		public TexAnimReplayData     TexAnim;

		public ReplayFrameData() {
			// A default Quaternion is all zeros, so the ball rotation starts as identity for
			// frames that never receive SetBall.
			Ball.Rotation = Quaternion.identity;
			Players = new PlayerReplayData[36];
		}
	}

	/*----------------------------------------------*/
}
