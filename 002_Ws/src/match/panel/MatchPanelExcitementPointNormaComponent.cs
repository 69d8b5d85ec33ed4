/*
 * A single norma marker on the gauge. It shows the threshold number and a box sprite chosen by box
 * type, and it switches the number's visibility. Achieve plays the marker's animator trigger and a
 * sound effect. A KeepAliveAnimator is created in Start and told when the object is disabled and
 * enabled.
 */
namespace match.panel
{
    using UnityEngine;
    using UnityEngine.UI;

    class MatchPanelExcitementPointNormaComponent : MonoBehaviour
    {
        public Text NormaPoint;

        public Image BoxImage;

        public Sprite[] BoxImages;

        Animator m_animator;
        KeepAliveAnimator m_keepAliveAnimator;

        void Start()
        {
            m_animator = GetComponent<Animator>();
            m_keepAliveAnimator = new KeepAliveAnimator();
            m_keepAliveAnimator.Start( gameObject);
        }
        
        void OnDisable()
        {
            // OnEnable runs before Start, so the animator helper may not exist yet.
            if ( m_keepAliveAnimator == null) {
                return;
            }
            m_keepAliveAnimator.OnBeforeDisable();
        }

        void OnEnable()
        {
            if ( m_keepAliveAnimator == null) {
                return;
            }
            m_keepAliveAnimator.OnEnable();
        }

        const string _Achieve = "Achieve";
        
        public void SetNormaPoint( match.data.MatchExcitementPointNormaData norma)
        {
            NormaPoint.text = norma.Point.ToString();
            // BoxType is cast directly to an index, so it must lie within BoxImages.
            BoxImage.sprite = BoxImages[ (int)norma.BoxType];
        }

        public void SetNormaPointVisible( bool visible)
        {
            NormaPoint.gameObject.SetActive( visible);
        }

        public void Achieve( bool enableEffect)
        {
            // m_animator is assigned in Start, so this call needs Start to have run first.
            m_animator.SetTrigger( _Achieve);
            match.sound.MatchSoundMan.PlaySE( "se_sm_ex_norm_01", true);
        }
    }    
}
