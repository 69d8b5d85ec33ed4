/*
 * Animates one challenge's seal stamp inside the dialog. SetUp puts the challenge's image on all
 * icon images and sprite renderers, starts the tweens and turns clear effects on. Sprite renderers
 * start transparent and become opaque in Update the first time the parent dialog is open. Each
 * OnEnable queues an effect start that Update applies once more than half a second of match time
 * has passed, while OnDisable pauses tweens and hides particles at once. SetEnableClear(false)
 * switches to the failed look and blocks later effect changes.
 */
using match.data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace match.panel
{
	internal class MatchPanelChallengeSealStampComponent : MonoBehaviour
	{
		/// <summary>
		/// Match time accumulated toward the 0.5 second delay; reset after each effect start.
		/// </summary>
		private float _Timer;
		/// <summary>
		/// True from SetUp until the parent dialog is first seen open.
		/// </summary>
		private bool _IsFirst;
		/// <summary>
		/// Nearest parent dialog; if there is none, the sprites stay transparent.
		/// </summary>
		private MatchPanelChallengeDialogComponent _Dialog;
		[SerializeField]
		private TweenManager[] _TweenManagers = new TweenManager[0];
		[SerializeField]
		private ParticleSystem[] _ParticleSystems = new ParticleSystem[0];
		[SerializeField]
		private Image[] _ImageIcons = new Image[0];
		[SerializeField]
		private SpriteRenderer[] _SpriteRendererIcons = new SpriteRenderer[0];
		/// <summary>
		/// When false, SetActiveEffect does nothing.
		/// </summary>
		private bool _IsEnableClear = true;
		/// <summary>
		/// Pending effect changes, handled from the front, one entry at a time.
		/// </summary>
		private List<bool> _QueueActiveEffect = new List<bool>();

		public void SetUp(ChallengeID ChallengeId)
		{
			this._IsFirst = true;
			this._Dialog = base.GetComponentInParent<MatchPanelChallengeDialogComponent>();
			if (this._SpriteRendererIcons.Length > 0)
			{
				SpriteRenderer[] spriteRendererIcons = this._SpriteRendererIcons;
				for (int i = 0; i < spriteRendererIcons.Length; i++)
				{
					SpriteRenderer spriteRenderer = spriteRendererIcons[i];
					// Alpha 0 hides the sprites until the dialog first opens.
					spriteRenderer.color = new Color(1f, 1f, 1f, 0f);
				}
			}
			MatchData data = MatchCommon.Common.Data;
			Sprite image = data.GetChallengeData(ChallengeId).Image1;
			if (this._ImageIcons.Length > 0)
			{
				Image[] imageIcons = this._ImageIcons;
				for (int j = 0; j < imageIcons.Length; j++)
				{
					Image image2 = imageIcons[j];
					image2.sprite = image;
				}
			}
			if (this._SpriteRendererIcons.Length > 0)
			{
				SpriteRenderer[] spriteRendererIcons2 = this._SpriteRendererIcons;
				for (int k = 0; k < spriteRendererIcons2.Length; k++)
				{
					SpriteRenderer spriteRenderer2 = spriteRendererIcons2[k];
					spriteRenderer2.sprite = image;
				}
			}
			if (this._TweenManagers.Length > 0)
			{
				TweenManager[] tweenManagers = this._TweenManagers;
				for (int l = 0; l < tweenManagers.Length; l++)
				{
					TweenManager tweenManager = tweenManagers[l];
					tweenManager.Run(true);
				}
			}
			this.SetEnableClear(true);
		}
		public void SetEnableClear(bool isEnableClear)
		{
			this._IsEnableClear = isEnableClear;
			// Images and sprites swap only when both arrays have entries: enabled shows the
			// sprites and hides the images, disabled does the reverse. Tweens and particles are
			// hidden when disabled.
			if (this._ImageIcons.Length > 0 && this._SpriteRendererIcons.Length > 0)
			{
				Image[] imageIcons = this._ImageIcons;
				for (int i = 0; i < imageIcons.Length; i++)
				{
					Image image = imageIcons[i];
					image.transform.gameObject.SetActive((!isEnableClear) ? true : false);
				}
				SpriteRenderer[] spriteRendererIcons = this._SpriteRendererIcons;
				for (int j = 0; j < spriteRendererIcons.Length; j++)
				{
					SpriteRenderer spriteRenderer = spriteRendererIcons[j];
					spriteRenderer.transform.gameObject.SetActive((!isEnableClear) ? false : true);
				}
			}
			if (this._TweenManagers.Length > 0)
			{
				TweenManager[] tweenManagers = this._TweenManagers;
				for (int k = 0; k < tweenManagers.Length; k++)
				{
					TweenManager tweenManager = tweenManagers[k];
					tweenManager.gameObject.SetActive((!isEnableClear) ? false : true);
				}
			}
			if (this._ParticleSystems.Length > 0)
			{
				ParticleSystem[] particleSystems = this._ParticleSystems;
				for (int l = 0; l < particleSystems.Length; l++)
				{
					ParticleSystem particleSystem = particleSystems[l];
					particleSystem.transform.gameObject.SetActive((!isEnableClear) ? false : true);
				}
			}
		}
		private void OnEnable()
		{
			this._QueueActiveEffect.Add(true);
		}
		private void OnDisable()
		{
			this.SetActiveEffect(false);
		}
		private void Update()
		{
			if (this._QueueActiveEffect.Count > 0)
			{
				bool flag = this._QueueActiveEffect[0];
				// A true entry waits until _Timer passes 0.5. For example, with a deltaTime of 0.2
				// the third frame reaches 0.6 and starts the effect.
				if (flag)
				{
					this._Timer += MatchTime.deltaTime;
					if (this._Timer > 0.5f)
					{
						this._Timer = 0f;
						this.SetActiveEffect(true);
						this._QueueActiveEffect.RemoveAt(0);
					}
				}
				else
				{
					// A false entry is dropped without any effect.
					this._QueueActiveEffect.RemoveAt(0);
				}
			}
			if (this._IsFirst && this._Dialog != null)
			{
				// Only the first open counts; closing the dialog later does not make the sprites
				// transparent again.
				if (this._Dialog.isOpen)
				{
					this._IsFirst = false;
					if (this._SpriteRendererIcons.Length > 0)
					{
						SpriteRenderer[] spriteRendererIcons = this._SpriteRendererIcons;
						for (int i = 0; i < spriteRendererIcons.Length; i++)
						{
							SpriteRenderer spriteRenderer = spriteRendererIcons[i];
							spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
						}
					}
				}
			}
		}
		/// <summary>
		/// Resumes or pauses only tweens that are currently moving, and shows or hides particles.
		/// </summary>
		private void SetActiveEffect(bool isActive)
		{
			if (this._IsEnableClear)
			{
				if (this._TweenManagers.Length > 0)
				{
					TweenManager[] tweenManagers = this._TweenManagers;
					for (int i = 0; i < tweenManagers.Length; i++)
					{
						TweenManager tweenManager = tweenManagers[i];
						if (tweenManager.bMoving)
						{
							if (isActive)
							{
								tweenManager.Resume();
							}
							else
							{
								tweenManager.Pause();
							}
						}
					}
				}
				if (this._ParticleSystems.Length > 0)
				{
					ParticleSystem[] particleSystems = this._ParticleSystems;
					for (int j = 0; j < particleSystems.Length; j++)
					{
						ParticleSystem particleSystem = particleSystems[j];
						particleSystem.transform.gameObject.SetActive((!isActive) ? false : true);
					}
				}
			}
		}
	}
}
