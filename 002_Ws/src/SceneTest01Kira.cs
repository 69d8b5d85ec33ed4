/*
 * Drives the shader's _Range on the Image's material. With the gyro enabled the parameter is the
 * mean of the x and z rotation rates. Otherwise it advances 18 per second and wraps at 360. Sin
 * then maps the parameter into 0..1.
 */
using UnityEngine;
using UnityEngine.UI;

/** キラキラ用スクリプト */
public class SceneTest01Kira : MonoBehaviour
{
	private Image	mImage;
	private float	mParam;
	private float	mRange;


	private void Start()
	{
		//ジャイロOn
		Input.gyro.enabled = true;
		mImage = GetComponent<Image>();
	}
	
	/** 更新 */
	private void Update()
	{
		if( mImage)
		{
			if( Input.gyro.enabled)
			{
				mParam = (Input.gyro.rotationRate.x + Input.gyro.rotationRate.z) * 0.5f;
			}
			else
			{
				mParam += 360.0f /20.0f * Time.deltaTime;
				if( mParam >= 360.0f)
				{
					mParam -= 360.0f;
				}
			}

			//範囲セット
			mRange = (Mathf.Sin(mParam) + 1.0f) * 0.5f;
			mImage.material.SetFloat( "_Range", mRange);
		}
	}
}
