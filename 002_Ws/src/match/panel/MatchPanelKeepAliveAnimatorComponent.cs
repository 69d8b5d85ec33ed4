/*
 * Keeps an Animator's state across a disable and re-enable of its object. Start creates a
 * KeepAliveAnimator for the object. OnBeforeDisable is public and not a Unity message, so it must
 * be called explicitly before deactivation; it snapshots each layer's current state and every
 * parameter. Unity's OnEnable then replays that snapshot and discards it, so without a fresh
 * snapshot re-enabling restores nothing.
 */
using UnityEngine;
using System.Diagnostics;

namespace match.panel
{
	class MatchPanelKeepAliveAnimatorComponent : MonoBehaviour
	{
		private KeepAliveAnimator m_animator;

		void Start()
		{
			m_animator = new KeepAliveAnimator ();
			m_animator.Start( gameObject );
		}

		void OnEnable()
		{
			// OnEnable fires before Start on the first activation, when the wrapper does not exist
			// yet.
			if (m_animator == null)
			{
				return;
			}
			
			m_animator.OnEnable ();
		}

		public void OnBeforeDisable()
		{
			if( m_animator == null )
			{
				return;
			}

			m_animator.OnBeforeDisable ();
		}
	}

    class KeepAliveAnimator
    {
        Animator                m_animator;
        Info[]                  m_infos;
        Parameter[]             m_parameters;

        public KeepAliveAnimator()
        {
        }

        public void Start( GameObject obj )
        {
            // This is null when the object has no Animator, and then both later methods do
            // nothing.
            m_animator = obj.GetComponent<Animator>();
        }

        public void OnBeforeDisable()
        {
            if (m_animator == null)
            {
                return;
            }

            // One Info is taken per layer, holding the state that is current now. If a transition
            // is in progress, only its current state is recorded.
            m_infos = new Info[m_animator.layerCount];
            for (int iLayer = 0; iLayer < m_infos.Length; iLayer++)
            {
                m_infos[iLayer] = new Info(m_animator, iLayer);
            }

            var ps = m_animator.parameters;
            m_parameters = new Parameter[ps.Length];
            for (int iParam = 0; iParam < m_parameters.Length; iParam++)
            {
                m_parameters[iParam] = new Parameter(m_animator, ps[iParam]);
            }
        }

        public void OnEnable()
        {
            // Without a snapshot there is nothing to restore, for example on the first enable or
            // when there is no Animator.
            if (m_infos == null)
            {
                return;
            }

            for (int iParam = 0; iParam < m_parameters.Length; iParam++)
            {
                m_parameters[iParam].SetTo( m_animator );
            }

            for (int iLayer = 0; iLayer < m_infos.Length; iLayer++)
            {
                m_infos[iLayer].SetTo( m_animator );
            }

            // Clearing the snapshot makes it single-use, so a later enable without a new
            // OnBeforeDisable leaves the Animator as it is.
            m_infos = null;
            m_parameters = null;

            // 時間を動かさないと更新されないから、ここで適当に更新する
            m_animator.Update(0);
        }

        #region Debug utility

        [Conditional("MATCH_ENABLE_LOG")]
        static void LOG(string format, params object[] args)
        {
            D.LOG(string.Format (format, args));
        }

        #endregion

        /// <summary>
        /// Records one layer's index, its state's full-path hash and its normalized time, which
        /// Play uses to resume that state.
        /// </summary>
        struct Info
        {
            int                 m_layer;
            int                 m_fullPathHash;
            float               m_normalizedTime;

            public Info( Animator animator, int layer )
            {
                var info = animator.GetCurrentAnimatorStateInfo( layer );
                m_layer = layer;
                m_fullPathHash = info.fullPathHash;
                // normalizedTime can exceed 1 for a looping state; for example, 2.25 is a quarter
                // of the way into the third loop.
                m_normalizedTime = info.normalizedTime;
            }

            public void SetTo( Animator animator )
            {
                animator.Play(m_fullPathHash, m_layer, m_normalizedTime);
            }
        }

        struct Parameter
        {
            AnimatorControllerParameterType m_type;
            int                             m_nameHash;
            object                          m_value;

            /// <summary>
            /// A trigger is read with GetBool, which reports whether the trigger is currently set.
            /// </summary>
            public Parameter( Animator animator, AnimatorControllerParameter parameter )
            {
                m_type = parameter.type;
                m_nameHash = parameter.nameHash;

                switch( m_type )
                {
                    case AnimatorControllerParameterType.Bool:
                    case AnimatorControllerParameterType.Trigger:
                        m_value = animator.GetBool( m_nameHash );
                        break;

                    case AnimatorControllerParameterType.Float:
                        m_value = animator.GetFloat( m_nameHash );
                        break;

                    case AnimatorControllerParameterType.Int:
                        m_value = animator.GetInteger( m_nameHash );
                        break;

                    // Any other parameter type stores null, and SetTo ignores it because its
                    // switch has no default case.
                    default:
                        m_value = null;
                        break;
                }
            }

            public void SetTo(Animator animator)
            {
                switch (m_type)
                {
                    case AnimatorControllerParameterType.Bool:
                        // Each cast unboxes the same type that the constructor read for this
                        // parameter type.
                        animator.SetBool(m_nameHash, (bool)m_value );
                        break;

                    case AnimatorControllerParameterType.Float:
                        animator.SetFloat(m_nameHash, (float)m_value);
                        break;

                    case AnimatorControllerParameterType.Int:
                        animator.SetInteger(m_nameHash, (int)m_value);
                        break;

                    case AnimatorControllerParameterType.Trigger:
                        // A trigger is set again only if it was pending. A trigger that was not
                        // set is left alone rather than reset.
                        if ((bool)m_value)
                        {
                            animator.SetTrigger(m_nameHash);
                        }
                        break;
                }
            }
        }
    }
}
