// Stand-in for the Unity engine (UnityEngine.dll): Animator, particles and audio clips.
// No controller or clip asset exists, so nothing moves: the Animator keeps the parameters set on it and the
// state last played on each layer; a particle system keeps whether it plays (for its duration, unless it loops).
using System.Collections.Generic;

namespace UnityEngine
{
	// CRC-32 (IEEE), as Unity hashes animator names and as PNG files check their chunks.
	internal static class Crc32
	{
		public static uint Compute(byte[] data, int offset, int count)
		{
			uint crc = 0xFFFFFFFF;
			for (int i = offset; i < offset + count; i++)
			{
				crc ^= data[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}
	}

	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public class AnimatorControllerParameter
	{
		public AnimatorControllerParameterType type;

		public int nameHash { get; internal set; }
	}

	public struct AnimatorStateInfo
	{
		public int fullPathHash { get; internal set; }
		public float normalizedTime { get; internal set; }
	}

	public class RuntimeAnimatorController : Object { }

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		private readonly List<AnimatorControllerParameter> m_Parameters = new List<AnimatorControllerParameter>();
		private readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
		private readonly Dictionary<int, AnimatorStateInfo> m_States = new Dictionary<int, AnimatorStateInfo>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public Vector3 rootPosition { get; set; }
		public Quaternion rootRotation { get; set; } = Quaternion.identity;

		public int layerCount { get { return runtimeAnimatorController != null ? 1 : 0; } }

		public AnimatorControllerParameter[] parameters { get { return m_Parameters.ToArray(); } }

		public static int StringToHash(string name)
		{
			var bytes = System.Text.Encoding.UTF8.GetBytes(name);
			return (int)Crc32.Compute(bytes, 0, bytes.Length);
		}

		private void SetValue(int id, AnimatorControllerParameterType type, object value)
		{
			if (!m_Values.ContainsKey(id))
				m_Parameters.Add(new AnimatorControllerParameter { type = type, nameHash = id });
			m_Values[id] = value;
		}

		private T GetValue<T>(int id)
		{
			object v;
			return m_Values.TryGetValue(id, out v) && v is T ? (T)v : default(T);
		}

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { SetValue(id, AnimatorControllerParameterType.Bool, value); }
		public void SetFloat(int id, float value) { SetValue(id, AnimatorControllerParameterType.Float, value); }
		public void SetInteger(int id, int value) { SetValue(id, AnimatorControllerParameterType.Int, value); }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { SetValue(id, AnimatorControllerParameterType.Trigger, true); }
		public void ResetTrigger(int id) { if (m_Values.ContainsKey(id)) m_Values[id] = false; }

		public bool GetBool(int id) { return GetValue<bool>(id); }
		public float GetFloat(int id) { return GetValue<float>(id); }
		public int GetInteger(int id) { return GetValue<int>(id); }

		public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			m_States[layer < 0 ? 0 : layer] = new AnimatorStateInfo { fullPathHash = stateNameHash, normalizedTime = normalizedTime };
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info;
			m_States.TryGetValue(layerIndex, out info);
			return info;
		}

		// There are no states or clips to evaluate.
		public void Update(float deltaTime) { }
	}

	public class ParticleSystem : Component
	{
		// The main module's values as the inspector sets them (Unity's defaults: a looping system of 5 seconds).
		[SerializeField] private bool looping = true;
		[SerializeField] private float duration = 5f;
		private bool m_Playing;
		private bool m_Paused;
		private float m_Played;

		// A system that does not loop stops at the end of its duration.
		public bool isPlaying { get { return m_Playing && (looping || Time.time - m_Played < duration); } }

		public void Play()
		{
			if (!m_Paused)
				m_Played = Time.time;
			m_Playing = true;
			m_Paused = false;
		}

		public void Pause()
		{
			m_Paused = isPlaying;
			m_Playing = false;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
		}

		// No particle is ever emitted, so a system is alive only while it plays or is paused.
		public bool IsAlive() { return isPlaying || m_Paused; }

		// Nothing has been emitted to clear.
		public void Clear() { }
	}

	public sealed class AudioClip : Object { }
}
