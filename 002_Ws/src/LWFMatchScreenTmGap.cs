/*
 * Shows a left power value and one right-side panel chosen by match power gap, then plays their
 * tweens and particles. Init must run first, because it hides every panel except the chosen one.
 * In a replay (replayId above zero) the SAME panel shows the actual right value. Otherwise the
 * panel that matches the given gap shows question marks, and PlayLWF adds the white flash, the
 * burst and that panel's particles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ws;
using AssetBundles;
using UnityEngine.UI;

public class LWFMatchScreenTmGap : MonoBehaviour
{
	[System.Serializable]
	public class PanelGap
	{
		public GameObject obj;
		public CSDEF.TM.MATCH_POWER_GAP gap;
		public ParticleSystem[] particlesBg;
		public Text textParam;
		public ParticleSystem[] particlesFr;
		public TweenManager tweenManager;

		/// <summary>
		/// When isKnown is true, the number is replaced by question marks.
		/// </summary>
		public void SetParam( uint param, bool isKnown = false )
		{
			this.textParam.text = param.ToString ();
			if ( isKnown == true ) {
				this.textParam.text = "?????";
			}
		}

		public void PlayParticle()
		{
			if ( this.particlesBg.Length > 0 ) {
				for ( int i = 0; i < this.particlesBg.Length; i++ ) {
					this.particlesBg [i].Play ();
				}
			}
			if ( this.particlesFr.Length > 0 ) {
				for ( int i = 0; i < this.particlesFr.Length; i++ ) {
					this.particlesFr [i].Play ();
				}
			}
		}
	}
	public CanvasGroup canvasGroup;
	public Text textParamL;
	public TweenManager tweenManagerL;
	public TweenManager tweenManagerR;
	public TweenManager tweenManagerWhite;
	public ParticleSystem particleBomb;

	[SerializeField]
	public List<PanelGap> listPanelGap = new List<PanelGap> ();

	CSDEF.TM.MATCH_POWER_GAP _gap;

	public IEnumerator Init( uint paramLeft, uint paramRight, CSDEF.TM.MATCH_POWER_GAP gap )
	{
		_gap = gap;

		// Hidden until PlayLWF sets the alpha to 1.
		this.canvasGroup.alpha = 0f;
		this.textParamL.text = paramLeft.ToString();

		if ( MatchDataManager.replayId > 0)
		{
			for ( int i = 0; i < this.listPanelGap.Count; i++ )
			{
				if ( this.listPanelGap [i].gap == CSDEF.TM.MATCH_POWER_GAP.SAME )
				{
					this.listPanelGap [i].SetParam ( paramRight );
				}
				else {
					this.listPanelGap [i].obj.SetActive ( false );
				}
			}
		}
		else
		{
			for (int i = 0; i < this.listPanelGap.Count; i++)
			{
				if (this.listPanelGap[i].gap == this._gap)
				{
					this.listPanelGap[i].SetParam(paramRight, true);
				}
				else {
					this.listPanelGap[i].obj.SetActive(false);
				}
			}
		}

		yield return null;
	}

	public void PlayLWF()
	{
		if ( MatchDataManager.replayId > 0 )
		{
			this.canvasGroup.alpha = 1f;
			this.tweenManagerL.Run ( true );
			this.tweenManagerR.Run ( true );
		}
		else 
		{
			this.canvasGroup.alpha = 1f;

			this.tweenManagerL.Run ( true );
			this.tweenManagerR.Run ( true );
			this.tweenManagerWhite.Run ( true );

			this.particleBomb.Play ();
			// Only the panel whose gap matches the stored one plays its effects; its tweenManager
			// is optional.
			for (int i = 0; i < this.listPanelGap.Count; i++)
			{
				if (this.listPanelGap[i].gap == this._gap)
				{
					this.listPanelGap[i].PlayParticle ();
					if ( this.listPanelGap [i].tweenManager != null ) {
						this.listPanelGap [i].tweenManager.Run ( true );
					}
				}
				else {
					this.listPanelGap[i].obj.SetActive(false);
				}
			}
		}
	}
}
