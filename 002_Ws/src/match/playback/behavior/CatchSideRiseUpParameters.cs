/*
 * Holds the fumble flag, height and side values read when choosing a side catch-and-rise
 * animation. It passes itself to the static Selector, which must be set before SelectAnimation
 * runs.
 */
namespace match.playback.behavior
{
  /// <summary>
  /// 横から取ります。だけどパンチングです
  /// </summary>
  /// <remarks>
  /// パターンは多くなく、速度、横方向位置、高さで受け方が変わるようにします
  /// </remarks>
  class CatchSideRiseUpParameters : ActionAnimationParametersBase
  {
    public CatchSideRiseUpParameters()
    {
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


    public bool Fumble {
      // The flag is stored as 1 or 0, so the selector's If and IfNot can test it like any other
      // slot.
      get { return m_properties[(int)Property.Fumble] != 0; }
      set { m_properties[(int)Property.Fumble] = value ? 1 : 0; }
    }


    public int Height {
      get { return m_properties[(int)Property.Height]; }
      set { m_properties[(int)Property.Height] = value; }
    }


    public int Side {
      get { return m_properties[(int)Property.Side]; }
      set { m_properties[(int)Property.Side] = value; }
    }


    enum Property
    {
      /// <summary>
      /// Fumble takes index 9, so Size_ is 10, one more than the highest slot used here.
      /// </summary>
      Fumble = 9,
      Height = 6,
      Side = 8,
      Size_ = 10
    }
  } // CatchSideRiseUpParameters
}
