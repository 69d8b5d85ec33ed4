/*
 * Base for one scratch panel built on a UI.Scratch mask. SetUp covers the panel and arms the open
 * animation. Update polls until the scratch reports open, then runs PlayAnimOpen once.
 * PlayAnimOpen plays the special or normal particles, as chosen by the subclass's IsSpecialEffect,
 * waits until they die out, and then marks the panel open.
 */
using UnityEngine;
using UI;
using System.Collections;

namespace Scratch
{
    public class ScratchPanelBaseObj : MonoBehaviour
    {
        [SerializeField] protected UI.Scratch _Scratch = null;

        [SerializeField] protected ParticleSystem _PSNormal = null;

        [SerializeField] protected ParticleSystem _PSSpecial = null;

        protected bool _IsEnableAnimOpen = false;

        protected bool _IsOpen = false;

        /// <summary>
        /// Subclasses call this from their own SetUp so each panel starts covered and unopened.
        /// </summary>
        protected void SetUp()
        {
            _Scratch.OnMask();
            _IsOpen = false;
            _IsEnableAnimOpen = true;
        }

        public void SetActive(bool isActive)
        {
            this.gameObject.SetActive(isActive);
        }

        public bool IsActive()
        {
            return this.gameObject.activeInHierarchy;
        }

        public bool IsOpen()
        {
            return  _IsOpen;
        }

        public void Open()
        {
            _Scratch.OffMask();
        }

        protected virtual bool IsSpecialEffect()
        {
            return false;
        }

        void Update()
        {
            // Clearing _IsEnableAnimOpen makes the animation a one-shot per SetUp.
            if(_IsEnableAnimOpen == true && _Scratch.IsOpen())
            {
                _IsEnableAnimOpen = false;
                StartCoroutine(PlayAnimOpen());
            }
        }

        protected IEnumerator PlayAnimOpen()
        {
            _Scratch.OffMask();

            // If the chosen particle system is not assigned, no effect plays and the panel is
            // marked open at once.
            if(IsSpecialEffect() == true && _PSSpecial != null)
            {
                _PSSpecial.Play();
                yield return new WaitWhile(()=> _PSSpecial.IsAlive() == true);
            }
            else if(IsSpecialEffect() == false && _PSNormal != null)
            {
                _PSNormal.Play();
                yield return new WaitWhile(() => _PSNormal.IsAlive() == true);
            }

            _IsOpen = true;
        }
    }
}
