// Stand-in for the anim3d timeline asset and its player component (namespace anim3d): the
// component plays the timeline's animation on the bones under its GameObject, keeping time.
using UnityEngine;

namespace anim3d
{
	/// <summary>An animation asset with its bone hierarchy.</summary>
	public class Anim3DTimeLine : ScriptableObject
	{
		public Anim3DHrc Hrc = new Anim3DHrc();
		public Anim3D Anim = new Anim3D();
	}

	public class Anim3DTimeLineComponent : MonoBehaviour
	{
		public Anim3DTimeLine Anim;
		public bool Mirror;
		public bool RootMotion;

		private SkeletonBinder m_binder;
		private Anim3DPlayer m_player;

		/// <summary>Restarts playback after Anim or Mirror changed.</summary>
		public void SetDirty()
		{
			m_player = null;
			if (Anim != null)
			{
				m_binder = SkeletonBinder.Create(Anim.Hrc.Hrc, transform, false);
				m_player = Anim3DPlayer.Create(Anim.Hrc.Hrc, m_binder);
				m_player.AddAnim(Anim.Anim, Mirror, float.MaxValue);
			}
		}

		void Update()
		{
			if (m_player != null)
			{
				m_player.UpdateDelta(Time.deltaTime);
				m_player.Skeleton.CopyTo(m_binder);
			}
		}
	}
}
