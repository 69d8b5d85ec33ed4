/*
 * A test harness for an animation placed under this object. Awake strips child scripts except a
 * few kept types, and the buttons play, pause or resume every TweenManager and ParticleSystem
 * child. _isPlay blocks a second play until CheckPlay sees every tween stop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class VellarexAnimePlayerBaseObj : MonoBehaviour {
	private bool _isPlay;
	// Use this for initialization
	void Awake () {
		// Includes this object's own components. The type checks use exact equality, so subclasses
		// of the kept types are destroyed too.
		MonoBehaviour[] monos = GetComponentsInChildren<MonoBehaviour>();
		for(int i=0; i<monos.Length; i++){
			if(monos[i].GetType() == typeof(VellarexAnimePlayerBaseObj)){
				continue;
			}
			if (monos[i].GetType() == typeof(TweenManager))
			{
				continue;
			}
			if (monos[i].GetType() == typeof(ParticleSystem))
			{
				continue;
			}
			if (monos[i].GetType() == typeof(Button))
			{
				continue;
			}
			if (monos[i].GetType() == typeof(Image))
			{
				continue;
			}
			if (monos[i].GetType() == typeof(Text))
			{
				continue;
			}
			if (monos[i].GetType() == typeof(TextMultiLang))
			{
				continue;
			}
			if (monos[i].GetType() == typeof(Mask))
			{
				continue;
			}
			if (monos[i].GetType() == typeof(RectMask2D))
			{
				continue;
			}
			// DestroyImmediate removes the component at once rather than at the end of the frame.
			DestroyImmediate(monos[i]);
		}
	}

	public void OnClickPlay(){
		if(_isPlay){
			return;
		}
		_isPlay = true;
		TweenManager[] tweenManagers = GetComponentsInChildren<TweenManager>();
		for(int i=0; i<tweenManagers.Length; i++){
			tweenManagers[i].Run(true);
		}
		ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
		for(int i=0; i<particleSystems.Length; i++){
			// Turning the object off and on again restarts it before Play is called.
			particleSystems[i].transform.gameObject.SetActive(false);
			particleSystems[i].transform.gameObject.SetActive(true);
			particleSystems[i].Play();
		}
		StartCoroutine(CheckPlay());
	}

	IEnumerator CheckPlay(){
		TweenManager[] tweenManagers = this.GetComponentsInChildren<TweenManager>();
		foreach(TweenManager tweenManager in tweenManagers){
			// Waits on each tween in turn, so the flag clears only once every tween has stopped
			// moving.
			yield return new WaitWhile(() => (tweenManager.bMoving == true));
		}
		_isPlay = false;
	}

	public void OnClickResume(){
		TweenManager[] tweenManagers = GetComponentsInChildren<TweenManager>();
		for(int i=0; i<tweenManagers.Length; i++){
			tweenManagers[i].Resume();
		}
		ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
		for(int i=0; i<particleSystems.Length; i++){
			particleSystems[i].Play();
		}
	}
	public void OnClickPause(){
		TweenManager[] tweenManagers = GetComponentsInChildren<TweenManager>();
		for(int i=0; i<tweenManagers.Length; i++){
			tweenManagers[i].Pause();
		}
		ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
		for(int i=0; i<particleSystems.Length; i++){
			particleSystems[i].Pause();
		}
	}
}
