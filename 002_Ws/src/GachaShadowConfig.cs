/*
 * Stores a set of shadow quality values as an asset and swaps them into Unity's global
 * QualitySettings. ChangeShadowSetting saves the current shadow settings into a fresh instance and
 * applies the asset's own. RevertShadowSetting writes the saved values back, so it must follow
 * ChangeShadowSetting, the only place _originalShadowConfig is filled.
 */
using UnityEngine;

/// <summary>
/// ガチャ回し時の影の設定
/// </summary>
public class GachaShadowConfig : ScriptableObject
{
	#region public variables
	/// <summary>何にShadowを落とすか</summary>
	public ShadowQuality Shadows;

	/// <summary>影を落とすオブジェクトとのライティング解像度 </summary>
	public ShadowResolution Resolution;
	
	/// <summary>影のプロジェクションタイプ</summary>
	public ShadowProjection Projection;

	/// <summary>どれぐらいの範囲に影をつけるかユニットでタイプ？</summary>
	public float Distance;

	public float ShadowNearPlaneOffset;
	public int ShadowCascades;

	#endregion public variables
	
	#region private variables
	/// <summary>
	/// A second change call overwrites this, so a later revert restores the settings in force just
	/// before that second call.
	/// </summary>
	GachaShadowConfig _originalShadowConfig;
	#endregion private variables
	
	#region public methods

	/// <summary>
	/// シャドウ設定変更
	/// </summary>
	public void ChangeShadowSetting()
	{
		_originalShadowConfig = new GachaShadowConfig();
		_originalShadowConfig.Shadows = QualitySettings.shadows;
		_originalShadowConfig.Resolution = QualitySettings.shadowResolution;
		_originalShadowConfig.Projection = QualitySettings.shadowProjection;
		_originalShadowConfig.Distance = QualitySettings.shadowDistance;
		_originalShadowConfig.ShadowCascades = QualitySettings.shadowCascades;

		// The asset's values replace the globals only after the current ones are saved above.
		QualitySettings.shadows = Shadows;
		QualitySettings.shadowResolution = Resolution;
		QualitySettings.shadowProjection = Projection;
		QualitySettings.shadowDistance = Distance;
		QualitySettings.shadowCascades = ShadowCascades;
	}

	/// <summary>
	/// シャドウ設定を元に戻す
	/// </summary>
	public void RevertShadowSetting()
	{
		QualitySettings.shadows = _originalShadowConfig.Shadows;
		QualitySettings.shadowResolution = _originalShadowConfig.Resolution;
		QualitySettings.shadowProjection = _originalShadowConfig.Projection;
		QualitySettings.shadowDistance = _originalShadowConfig.Distance;
		QualitySettings.shadowCascades = _originalShadowConfig.ShadowCascades;
	}
	#endregion public methods
}
