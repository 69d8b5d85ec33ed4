/*
 * Animates an experience gauge from a starting value toward that value plus a gain, and shows
 * level-up and level-max pops along the way. A caller sets the values with SetData and may set a
 * per-step callback with SetCallback. It then runs Init to size the sliders to the starting level,
 * and then runs Play. Each step passes the running totals to level_exp_manager, waits for its
 * Calculate callback, and copies the resulting min, max and current values into the sliders. A
 * click or a back-key message moves the timer to the end, so the rest of the gain is applied in
 * one step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ExpGaugeObj : MonoBehaviour, Ws.IBackKeyMessage
{
	/// <summary>
	/// Does the level arithmetic; its expMin, expMax, expNow and level fields are read after each
	/// Calculate completes.
	/// </summary>
	public LevelExpManager level_exp_manager = new LevelExpManager();
	private System.Action _callback;
	/// <summary>
	/// Set by the back-key handler; from then on Play treats each frame as the last one.
	/// </summary>
	private bool _IsSkip = false;
	private const float TIME_TOTAL_DEFAULT = 3f;
	/// <summary>
	/// Length of the fill animation in seconds; Play resets a zero or negative value to
	/// TIME_TOTAL_DEFAULT.
	/// </summary>
	public float time_total = 3f;
	public GameObject slider_add;
	public GameObject slider_before;
	public GameObject level_up_pop;
	public GameObject level_up_pop_image;
	public GameObject popLight;
	public GameObject popArrow;
	public GameObject level_max_pop;

	private ulong _exp_before;
	private ulong _exp_add;
	/// <summary>
	/// Level-to-experience table passed to level_exp_manager; SetData keeps the previous table when
	/// it is given null.
	/// </summary>
	private Dictionary<uint, ulong> _level_exp_list = new Dictionary<uint, ulong>();

	private bool _isTween = false;

	/// <summary>
	/// Start and end positions of the level-up image, captured on its first pop so that later pops
	/// restart from the original place and not from a position that has already moved.
	/// </summary>
	private System.Nullable<Vector3> _posStart = null;
	private System.Nullable<Vector3> _posEnd = null;
	/// <summary>
	/// Color.clear serves as the marker that the image colour has not been captured yet.
	/// </summary>
	private Color _color = Color.clear;

	public void SetData( ulong exp_before, ulong exp_add, Dictionary<uint, ulong> level_exp_list = null )
	{
		this._exp_before = exp_before;
		this._exp_add = exp_add;
		if ( level_exp_list != null ){
			this._level_exp_list = level_exp_list;
		}
	}

	public void SetCallback ( System.Action callback )
	{
		this._callback = callback;
	}
	/// <summary>
	/// Calculates the starting gauge with zero gain, so the sliders begin at the current fill; the
	/// local flag and WaitWhile turn the completion callback of Calculate into a coroutine wait.
	/// </summary>
	public IEnumerator Init()
	{
		this.level_exp_manager.SetLevelExpInfo( this._exp_before, 0, this._level_exp_list );
		bool isCalculateEnd = false;
		this.level_exp_manager.Calculate( () => {
			isCalculateEnd = true;
		} );
		yield return new WaitWhile(() => {
			return isCalculateEnd == false;
		});

		// slider_before is optional; it keeps showing the starting fill behind slider_add until a
		// level is gained.
		if ( this.slider_before != null ){
			this.slider_before.GetComponent<Slider>().minValue = this.level_exp_manager.expMin;
			this.slider_before.GetComponent<Slider>().maxValue = this.level_exp_manager.expMax;
			this.slider_before.GetComponent<Slider>().value =  this.level_exp_manager.expNow;
		}

		this.slider_add.GetComponent<Slider>().minValue = this.level_exp_manager.expMin;
		this.slider_add.GetComponent<Slider>().maxValue = this.level_exp_manager.expMax;
		this.slider_add.GetComponent<Slider>().value =  this.level_exp_manager.expNow;

		if ( this._callback != null ){
			this._callback();
		}

		// Hidden here; MoveArrow and TweenLevelUpPop show them again after a level change.
		if ( this.popArrow != null ) {
			this.popArrow.SetActive( false );
		}
		if ( this.popLight != null ) {
			this.popLight.SetActive( false );
		}
	}

	public IEnumerator Play()
	{
		float timer = 0f;
		ulong exp_add_tmp = 0;
		bool flag_continue = true;

		if ( this.time_total <= 0f ) { this.time_total = TIME_TOTAL_DEFAULT; }
		// Example: a gain of 300 over the default 3 seconds gives 100 per second, so at timer 1.5
		// the gauge shows 150 gained.
		float exp_per_sec = (int)this._exp_add / ( this.time_total );

		uint level_tmp = this.level_exp_manager.levelBefore;

		while ( flag_continue == true ) {

			timer += Time.deltaTime;

			// A skip moves the timer to the end, so this pass applies the full gain and the loop
			// exits.
			if ( Input.GetMouseButtonDown(0) || this._IsSkip == true ){
				timer = this.time_total;	
			}

			// Clamped so that the last step computes the gain at exactly time_total.
			if ( timer >= this.time_total ){ 
				timer = this.time_total;
				flag_continue = false;
			}

			exp_add_tmp = (ulong)Mathf.Round(timer * exp_per_sec);

			// The gain is recomputed from the original start each frame and is not accumulated, so
			// uneven frame times do not drift the total.
			this.level_exp_manager.UpdateParam( this._exp_before, exp_add_tmp );

			bool isCalculateEnd = false;
			this.level_exp_manager.Calculate( () => {
				isCalculateEnd = true;
			} );
			yield return new WaitWhile(() => {
				return isCalculateEnd == false;
			});

			// After a level boundary is crossed, the before-fill belongs to the old level range,
			// so it is hidden.
			if ( this.slider_before != null && this.level_exp_manager.levelAdd > 0 && this.slider_before.activeInHierarchy == true ){
				this.slider_before.SetActive( false );
			}
			this.slider_add.GetComponent<Slider>().minValue = this.level_exp_manager.expMin;
			this.slider_add.GetComponent<Slider>().maxValue = this.level_exp_manager.expMax;
			this.slider_add.GetComponent<Slider>().value =  this.level_exp_manager.expNow;

			if ( this._callback != null ){
				this._callback();
			}

			// level_tmp holds the last level a pop was played for; a single frame that crosses
			// several levels plays one pop.
			if ( level_tmp < this.level_exp_manager.levelAfter ) {
				this.PlayLevelUpPop();
				level_tmp = this.level_exp_manager.levelAfter;
			}

			// Reaching the cap in either the starting or the resulting state shows the max pop and
			// ends the loop early, even before the timer runs out.
			if ( this.level_exp_manager.isLevelMaxBefore == true || this.level_exp_manager.isLevelMaxAfter == true ) {
				PlayLevelMaxPop();
				flag_continue = false;
			}
		}
		// Both of these act only when the final level differs from the starting level.
		this.FlashLevelUp();
		this.MoveArrow();
	}

	/// <summary>
	/// Starts the pop tween as a separate coroutine so Play keeps filling the gauge while it runs,
	/// and plays the level-up sound.
	/// </summary>
	protected void PlayLevelUpPop()
	{
		if ( this.level_up_pop != null ) {
			this.StartCoroutine( this.TweenLevelUpPop() );
		}

		USnd.AudioManager.Play ( Ws.SoundManager.SE_LEVEL_UP, -1.0f );
	}

	protected void FlashLevelUp()
	{
		if ( this.level_exp_manager.levelAfter != this.level_exp_manager.levelBefore
			&& this.level_up_pop_image != null 
			&& this.level_up_pop_image.GetComponent<TweenManager>() != null
		) {
			this.level_up_pop_image.GetComponent<TweenManager>().Run( false );
		}
	}

	protected void MoveArrow()
	{
		if ( this.level_exp_manager.levelAfter != this.level_exp_manager.levelBefore
			&& this.popArrow != null 
			&& this.popArrow.GetComponent<TweenManager>() != null
		) {
			this.popArrow.SetActive( true );
			this.popArrow.GetComponent<TweenManager>().Run( false );
		}
	}

	/// <summary>
	/// Shows the light and the pop, waits 0.2 s, then over 0.2 s slides the image up 28 units while
	/// fading its alpha in from zero to the captured value; at time 0.1 the image is 14 units up at
	/// half its alpha.
	/// </summary>
	protected IEnumerator TweenLevelUpPop()
	{

		if ( this.popLight != null ) {
			this.popLight.SetActive( true );
			this.popLight.GetComponent<TweenManager>().Run( false );
		}

		if ( this.level_up_pop != null && this.level_up_pop.GetComponent<CanvasGroup>() != null ) {
			this.level_up_pop.GetComponent<CanvasGroup>().alpha = 1f;
		}

		if ( this.level_up_pop_image != null) {
			yield return new WaitForSeconds (0.2f);
			if ( this.level_up_pop_image.GetComponent<CanvasGroup>() != null ) {
				this.level_up_pop_image.GetComponent<CanvasGroup>().alpha = 1f;
			}

			GameObject target = this.level_up_pop_image;

			if ( this._posStart == null ) { this._posStart = new Vector3( target.transform.localPosition.x, target.transform.localPosition.y, target.transform.localPosition.z ); }
			if ( this._posEnd == null ) { this._posEnd = new Vector3( target.transform.localPosition.x, target.transform.localPosition.y + 28, target.transform.localPosition.z ); }

			if ( this._color == Color.clear && target.GetComponent<Image>() ) { this._color = new Color( target.GetComponent<Image>().color.r, target.GetComponent<Image>().color.g, target.GetComponent<Image>().color.b, target.GetComponent<Image>().color.a ); }

			Vector3 posStart = this._posStart.Value;
			Vector3 posEnd = this._posEnd.Value;

			float timeTotal = 0.2f;
			float time = 0f;

			if ( this._isTween == true ) { this._isTween = false; target.transform.localPosition = posStart; }

			bool is_tween = true;

			yield return new WaitWhile(() => {

				time += Time.deltaTime;

				Vector3 pos = posStart + ( posEnd - posStart ) / timeTotal * time;
				// Clamps overshoot from a long frame; the wait ends once the image reaches the end
				// height.
				if ( pos.y > posEnd.y ) { pos = posEnd; }

				if ( this._color != Color.clear ) { target.GetComponent<Image>().color = new Color( this._color.r, this._color.g, this._color.b, this._color.a / timeTotal * time ); }

				target.transform.localPosition = pos;

				if ( target.transform.localPosition.y >= posEnd.y ) { is_tween = false; }

				return is_tween;
			});
		}
	}

	protected void PlayLevelMaxPop()
	{
		if ( this.level_max_pop != null ) {
			this.level_max_pop.SetActive( true );
		}
	}

	/// <summary>
	/// Marks the animation to be skipped; Play picks this up on its next frame.
	/// </summary>
	void Ws.IBackKeyMessage.OnBackKeyRecieved() {
		this._IsSkip = true;
	}
}
