/*
 * Holds the forward and height values read when choosing a catch-from-above animation.
 * SelectAnimation passes this object to the static Selector, which must be assigned before any
 * call.
 */
namespace match.playback.behavior
{
  /// <summary>
  /// 上から取ります
  /// </summary>
  /// <remarks>
  /// 高さと前方向だけで受け方が変わるようにします
  /// </remarks>
  class CatchForwardParameters : ActionAnimationParametersBase
  {
    public CatchForwardParameters()
    {
      // The array has to exist before init, because init writes BodyDir into it.
      m_properties = new int[(int)Property.Size_];
      init();
    }


    public Parameters Base { get { return this; } }


    /// <summary>
    /// アニメーションを一つ決定します。
    /// </summary>
    public override int SelectAnimation()
    {
      return selectAnimation();
    }


    public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }

    int selectAnimation()
    {
      return Selector.SelectAnimation(this);
    }


    public int Forward {
      get { return m_properties[(int)Property.Forward]; }
      set { m_properties[(int)Property.Forward] = value; }
    }


    public int Height {
      get { return m_properties[(int)Property.Height]; }
      set { m_properties[(int)Property.Height] = value; }
    }


    /// <summary>
    /// Slots 0–4 belong to the base classes. Size_ is 9 so that index 8, the highest used here,
    /// fits.
    /// </summary>
    enum Property
    {
      Forward = 8,
      Height = 6,

      Size_ = 9
    }
  } // CatchForward
}
