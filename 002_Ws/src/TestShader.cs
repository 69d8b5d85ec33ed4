/*
 * Sweeps shader parameters on a RawImage material. Setting requestTest makes iTween tween
 * ShaderRate between -0.1 and 1+RateSub over maxExecSec: upward with ease-in, then downward with
 * ease-out on the next request. Each update writes _Rate, _UpperY, _LowerY (the rate minus
 * RateSub) and the rule texture, and OnValidate pushes inspector edits too.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Ws;

public class TestShader : MonoBehaviour
{
	private const float MIN_RATE = -0.1f;

	[Range(-0.1f, 2.0f)]
	public	float	ShaderRate;
	public	float	RateSub;
	public	Texture	rule;


	public	bool	requestTest;
	private bool	execTest;
	private	bool	dirUpper;

	public float	maxExecSec = 5.0f;

	void Start()
	{
		ShaderRate = MIN_RATE;
		dirUpper = true;

		UpdateShader();
	}

	void Update()
	{
		float	from = MIN_RATE;
		float	to = 1.0f + RateSub;

		if( !execTest && requestTest)
		{
			execTest = true;
			requestTest = false;

			Hashtable table = new Hashtable();

			if( !dirUpper)
			{
				Util.Swap( ref from, ref to);
			}
			table.Add("from", from);
			table.Add("to", to);
			table.Add("time", maxExecSec);
			// iTween calls these handlers by name through messages, so renaming the methods breaks
			// the callbacks.
			table.Add("oncomplete", "onCompleteEvent");
			table.Add("onupdate", "onUpdateEvent");
			table.Add( "easeType", (dirUpper) ? "easeInExpo" : "easeOutExpo");

			iTween.ValueTo(gameObject, table );

			//値を先に入れてのけぞりを防ぐ
			ShaderRate = (dirUpper) ? from : to;
		}
	}

	//山済み
	private void onCompleteEvent()
	{
		execTest = false;
		// Flips the direction so the next request runs the other way.
		dirUpper = !dirUpper;
	}

	//逐次更新
	private void onUpdateEvent( float value)
	{
		ShaderRate = value;
		UpdateShader();
	}

	//インスペクタ
	private void OnValidate()
	{
		maxExecSec = Mathf.Clamp( maxExecSec, 0.01f, 60.0f);
		UpdateShader();
	}

	private void UpdateShader()
	{
		RawImage	img = GetComponent<RawImage>();
		if( img != null && img.material != null)
		{
			img.material.SetFloat("_Rate", ShaderRate);
			img.material.SetFloat("_UpperY", ShaderRate);
			img.material.SetFloat("_LowerY", ShaderRate - RateSub);
			img.material.SetTexture("_SubTex", rule);

		}
	}
}
