/*
 * Holds the side and height values read when choosing a side catch animation. It hands itself to
 * the static Selector, so that must be assigned before SelectAnimation is called.
 */
namespace match.playback.behavior
{
  /// <summary>
  /// 横から取ります。スライディングなのでお尻が着きます
  /// </summary>
  /// <remarks>
  /// 速度、横方向位置、高さで受け方が変わるようにします
  /// </remarks>
  class CatchSideParameters : ActionAnimationParametersBase
  {
    public CatchSideParameters()
    {
      // The array is allocated before init, since init stores BodyDir at slot 4.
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


    public int Side {
      get { return m_properties[(int)Property.Side]; }
      set { m_properties[(int)Property.Side] = value; }
    }


    public int Height {
      get { return m_properties[(int)Property.Height]; }
      set { m_properties[(int)Property.Height] = value; }
    }


    /// <summary>
    /// These numbers are the indices the selector bytecode passes to GetParameter. Size_ 9 just
    /// covers index 8.
    /// </summary>
    enum Property
    {
      // 左右
      Side = 8,
      // 高さ
      Height = 6,
      Size_ = 9
    } // Property
  } // CatchSideParameters
}
