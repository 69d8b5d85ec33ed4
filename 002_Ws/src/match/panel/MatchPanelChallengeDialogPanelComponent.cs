/*
 * Owns the challenge dialog buttons and the dialog it instantiates as a child. SetUp destroys this
 * whole object when the playback config turns challenges off. Otherwise it creates the dialog,
 * sets it up, binds values and registers it on the ChallengeDialog layer. Opening and closing are
 * driven from here: a click opens the dialog, any left mouse release closes it, and Update keeps
 * the on and off buttons in step with the dialog's open state.
 */
using UnityEngine;

namespace match.panel
{
	internal class MatchPanelChallengeDialogPanelComponent : MonoBehaviour
	{
		public GameObject Dialog;
		public GameObject ButtonOff;
		public GameObject ButtonOn;
		private GameObject m_dialog;
		private MatchPanelChallengeDialogComponent m_component;
		private void OnDestroy()
		{
			if (this.m_dialog != null)
			{
				this.m_dialog = null;
				this.m_component = null;
			}
		}
		public void SetUp()
		{
			MatchPlaybackConfig playbackConfig = MatchCommon.Common.MatchConfig.PlaybackConfig;
			if (!playbackConfig.GetBool(true, "match/panel/Challenge/enable"))
			{
				Object.Destroy(base.gameObject);
				return;
			}
			this.ButtonOn.SetActive(false);
			this.ButtonOff.SetActive(true);
			// Passing false keeps the prefab's local transform values under this object.
			this.m_dialog = Object.Instantiate<GameObject>(this.Dialog, base.gameObject.transform, false);
			this.m_component = this.m_dialog.GetComponent<MatchPanelChallengeDialogComponent>();
			if (this.m_component != null)
			{
				this.m_component.SetUp();
			}
			ValueBinder valueBinder = MatchPanelMan.ValueBinder;
			valueBinder.ResetAllTarget();
			valueBinder.BindValue(this.m_dialog);
			// Registered with no owning panel, unlike ChallengeDialogPanel, which passes itself.
			MatchPanelMan.AddUI(PanelLayer.ChallengeDialog, null, this.m_dialog);
		}
		public void OnClickOpenDialog()
		{
			// Nothing opens while a MatchPanelOptionButtonComponent reports that it is open, or
			// while the dialog is already open or opening.
			MatchPanelOptionButtonComponent matchPanelOptionButtonComponent = Object.FindObjectOfType<MatchPanelOptionButtonComponent>();
			if (matchPanelOptionButtonComponent != null && matchPanelOptionButtonComponent.IsOpen())
			{
				return;
			}
			if (this.m_component != null)
			{
				if (!this.m_component.isOpen && !this.m_component.isOpenProcess)
				{
					base.StartCoroutine(this.m_component.Open(true, false));
				}
			}
		}
		private void OnEnable()
		{
			if (this.m_component != null)
			{
				if (!this.m_component.IsEndInit)
				{
					// IsEndInit stays set after the first run, so later re-enables skip Init.
					base.StartCoroutine(this.m_component.Init());
				}
			}
		}
		private void OnDisable()
		{
			if (this.m_component != null)
			{
				this.m_component.CloseImmidiate();
			}
		}
		private void Update()
		{
			if (this.m_component != null)
			{
				// Any left mouse release while the dialog is fully open closes it, including a
				// release on the dialog itself.
				if (this.m_component.isOpen && !this.m_component.isOpenProcess && Input.GetMouseButtonUp(0))
				{
					base.StartCoroutine(this.m_component.Close(true));
				}
			}
			if (this.m_component != null)
			{
				// Each button is switched only when it is inactive, so SetActive is not called
				// every frame.
				if (this.m_component.isOpen && !this.ButtonOn.activeInHierarchy)
				{
					this.ButtonOn.SetActive(true);
					this.ButtonOff.SetActive(false);
				}
				if (!this.m_component.isOpen && !this.ButtonOff.activeInHierarchy)
				{
					this.ButtonOn.SetActive(false);
					this.ButtonOff.SetActive(true);
				}
			}
		}
		public bool IsOpen()
		{
			// Relies on SetUp having found the dialog component; otherwise m_component is null.
			return this.m_component.isOpen;
		}
	}
}
