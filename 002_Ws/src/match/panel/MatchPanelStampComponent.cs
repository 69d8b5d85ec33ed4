/*
 * Drives one stamp bubble through its life: it follows TargetPos with SmoothDamp, and after
 * EndTime it shrinks its first child to zero over EpilogTime, then deactivates itself and adds
 * itself to FreeList so the owning panel can reuse it. Restart reruns Start for a reused instance,
 * StartFadeOut jumps straight to the shrinking phase and ForcedFinish ends at once. The owner must
 * set FreeList and SmoothTime before Update reaches the end of the fade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace match.panel
{
internal class MatchPanelStampComponent: MonoBehaviour
{
	public Image Stamp1;
	public Image Stamp2;
	public GameObject Label;
	public float EndTime;
	public float EpilogTime;
	private float m_startTime;
	private Vector3 m_moveVelocity;

	// Use this for initialization
	void Start()
	{
		// Timer origin for both the EndTime wait and the fade; StartFadeOut moves it.
		m_startTime = MatchTime.time;
		
		// Stamp1の設定を行うことで空のStampが使われることを防ぐ
		var sp = Stamp1.sprite;
		// Without a sprite the first image is hidden instead of showing an empty stamp.
		if(sp == null) {
			Stamp1.gameObject.SetActive(false);
		}
		else {
			var obj = Stamp1.gameObject;
			var fgTrans = obj.GetComponent<RectTransform>();
			if(fgTrans != null) {
			}
		}
		
		Stamp2.gameObject.SetActive(false);
		m_moveVelocity = Vector3.zero;

		// 発火シグナル修正で1フレームの遅延が必要のため。
		transform.GetChild(0).localScale = Vector3.one;
	}
	
	/// <summary>
	/// Hash of the "Last" animator parameter.
	/// </summary>
	static readonly int _Last = Animator.StringToHash("Last");
	
	public void Restart()
	{
		// Reset before rerunning Start so a reused stamp does not keep its old target position.
		TargetPos = Vector3.zero;
		
		Start();
	}
	
	void Update()
	{
		// フェード
		if((MatchTime.time - m_startTime) >= EndTime) {
			float epiTime = ((MatchTime.time - m_startTime) - EndTime);
			// フェードの終わり
			if(epiTime < EpilogTime) {
				// Scale falls linearly to zero; with EndTime 3 and EpilogTime 0.5, at 3.25 seconds
				// the scale is 0.5.
				transform.GetChild(0).localScale = Vector3.one * (EpilogTime - epiTime) / EpilogTime;
			}
			else {
				transform.GetChild(0).localScale = Vector3.zero;
				gameObject.SetActive(false);
				// Returning to the pool happens here once, since the object is inactive afterwards
				// and Update stops running.
				FreeList.Add(this);
				return;
			}
		}
		
		Vector3 newPos = Vector3.SmoothDamp(transform.position, TargetPos, ref m_moveVelocity, SmoothTime, 10000.0f, MatchTime.deltaTime);
		// z is pinned to 1 every frame, whatever the damping produces.
		newPos.z = 1.0f;
		transform.position = newPos;
		
	}
	
	public void StartFadeOut()
	{
		if((MatchTime.time - m_startTime) < EndTime) {
			// Shifting the start back by EndTime starts the fade this frame; a stamp already
			// fading keeps its current progress.
			m_startTime = MatchTime.time - EndTime;
		}
	}
	
	public void ForcedFinish()
	{
		transform.GetChild(0).localScale = Vector3.zero;
		gameObject.SetActive(false);
		FreeList.Add(this);
	}
	
	public List<MatchPanelStampComponent> FreeList { get; set; }
	
	public Vector3 TargetPos { get; set; }
		
	public float SmoothTime { get; set; }

	public bool ShowLabel { set { Label.SetActive(value); } }
}

}
