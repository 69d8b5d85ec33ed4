/*
 * Holds serialized tuning values for the gacha presentation: ball emitter and sound configs,
 * high-grade and kira effect values, a slow-motion time scale, a card count, ball rank-up rates
 * and a nested shadow profile, all exposed through read-only properties. ShadowConfig swaps
 * Unity's global QualitySettings to its own profile and back. ChangeShadowSetting snapshots the
 * current global values into a private ShadowConfig before overwriting them. RevertShadowSetting
 * writes that snapshot back, so it must be called after ChangeShadowSetting.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using global::Ws;

public class GachaConfig : ScriptableObject
{
  /// <summary>
  /// Serialized shadow profile; the same type is also used to hold the snapshot of the previous
  /// global settings.
  /// </summary>
  [Serializable]
  public class ShadowConfig
  {
    [SerializeField]
    private AnisotropicFiltering _anisoFilter;
    [SerializeField]
    private ShadowQuality _shadows;
    [SerializeField]
    private ShadowResolution _resolution;
    [SerializeField]
    private ShadowProjection _projection;
    [SerializeField]
    private float _distance;
    [SerializeField]
    private float _shadowNearPlaneOffset;
    [SerializeField]
    private int _shadowCascades;

    /// <summary>
    /// Not serialized and stays null until ChangeShadowSetting runs; RevertShadowSetting reads it
    /// without a check.
    /// </summary>
    private ShadowConfig _originalShadowConfig;

    public AnisotropicFiltering AnisoFilter => _anisoFilter;
    public ShadowQuality Shadows => _shadows;
    public ShadowResolution Resolution => _resolution;
    public ShadowProjection Projection => _projection;
    public float Distance => _distance;
    public float ShadowNearPlaneOffset => _shadowNearPlaneOffset;
    public int ShadowCascades => _shadowCascades;

    public void ChangeShadowSetting()
    {
      // The snapshot is taken before any assignment below so it holds the pre-change values;
      // calling this twice before reverting would snapshot the already-applied profile instead.
      this._originalShadowConfig = new ShadowConfig()
      {
        _shadows = QualitySettings.shadows
        , _resolution = QualitySettings.shadowResolution
        , _projection = QualitySettings.shadowProjection
        , _distance = QualitySettings.shadowDistance
        , _shadowCascades = QualitySettings.shadowCascades
        , _anisoFilter = QualitySettings.anisotropicFiltering
      };

      // QualitySettings is global, so these values affect all rendering until RevertShadowSetting
      // restores them.
      QualitySettings.shadows = this.Shadows;
      QualitySettings.shadowResolution = this.Resolution;
      QualitySettings.shadowProjection = this.Projection;
      QualitySettings.shadowDistance = this.Distance;
      QualitySettings.shadowCascades = this.ShadowCascades;
      QualitySettings.anisotropicFiltering = this.AnisoFilter;
    }

    public void RevertShadowSetting()
    {
      QualitySettings.shadows = this._originalShadowConfig.Shadows;
      QualitySettings.shadowResolution = this._originalShadowConfig.Resolution;
      QualitySettings.shadowProjection = this._originalShadowConfig.Projection;
      QualitySettings.shadowDistance = this._originalShadowConfig.Distance;
      QualitySettings.shadowCascades = this._originalShadowConfig.ShadowCascades;
      QualitySettings.anisotropicFiltering = this._originalShadowConfig.AnisoFilter;
    }
  }

  [SerializeField]
  internal GachaBallEmitterConfig BallEmitterConf;
  public GachaSoundConfigs SingleSoundConfig;
  public GachaSoundConfigs MultiSoundConfig;

  [SerializeField]
  private int _highGradeEffectBorder;
  [SerializeField]
  private float _highGradeEffectProb;
  [SerializeField]
  private float _kiraEffectProb;
  [SerializeField]
  private float _timeScaleOnSlow;

  [SerializeField]
  private float _wideSekibanCardNum;
  [SerializeField]
  private GachaConfig.ShadowConfig _shadow;

  // ball rank up config
  [SerializeField]
  private List<float> _ballRankupRate;

  public int HighGradeEffectBorder => this._highGradeEffectBorder;
  public float HighGradeEffectProb => this._highGradeEffectProb;
  public float KiraEffectProb => this._kiraEffectProb;
  public float TimeScaleOnSlow => this._timeScaleOnSlow;

  public float WideSekibanCardNum => this._wideSekibanCardNum;
  public GachaConfig.ShadowConfig Shadow => this._shadow;

  // ball rank up config
  public List<float> BallRankupRate => this._ballRankupRate;
}
