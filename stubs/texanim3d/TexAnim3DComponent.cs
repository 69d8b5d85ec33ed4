// Stand-in for the in-house texture animation component (namespace texanim3d): it keeps the
// animation time, advancing it by Speed each frame unless paused; nothing is drawn.
using UnityEngine;

namespace texanim3d
{
	public class TexAnim3DComponent : MonoBehaviour
	{
		public float Speed = 1f;
		public float Time;

		private bool m_paused;

		public void Pause()
		{
			m_paused = true;
		}

		public void Resume()
		{
			m_paused = false;
		}

		void Update()
		{
			if (!m_paused)
			{
				Time += UnityEngine.Time.deltaTime * Speed;
			}
		}
	}
}
