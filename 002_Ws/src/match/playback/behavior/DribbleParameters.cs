/*
 * Holds the acceleration, footwork and action values used when choosing a dribble animation. The
 * values sit on top of the slots defined by MovingAnimationParametersBase. SelectAnimation hands
 * this object to the static Selector, which must be assigned first.
 */
using System;

namespace match.playback.behavior
{
  class DribbleParameters : MovingAnimationParametersBase
  {
    public DribbleParameters()
    {
      m_properties = new int[(int)Property.Size_];
      init();
    }


    public MovingAnimationParametersBase Base { get { return this; } }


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


    /// <summary>
    /// 加速感を持たせて移動します。
    /// </summary>
    public bool Accele {
      get { return m_properties[(int)Property.Accele] != 0; }
      set { m_properties[(int)Property.Accele] = value ? 1 : 0; }
    }


    /// <summary>
    /// 足さばき方向を設定します。
    /// </summary>
    public FootWorkType FootWork {
      get { return (FootWorkType)m_properties[(int)Property.FootWork]; }
      // Enum values are stored as their ordinal ints, so the bytecode tests numbers: FootWork =
      // Out stores 3 at slot 8.
      set { m_properties[(int)Property.FootWork] = (int)value; }
    }


    public ActionType Action {
      // The value is cast back without a range check, so any int in slot 12 comes out as an
      // ActionType. KickFar is stored as 2.
      get { return (ActionType)m_properties[(int)Property.Action]; }
      set { m_properties[(int)Property.Action] = (int)value; }
    }




    public enum ActionType
    {
      Normal,
      KickNear,
      KickFar,
      CP
    } // ActionType


    public enum FootType
    {
      Both,
      Right,
      Left
    } // FootType


    public enum FootWorkType
    {
      Default,
      In,
      Avoid,
      Out,
      Sole
    } // FootWorkType


    /// <summary>
    /// Size_ 13 covers the highest slot here, Action at 12. Accele is stored as 1 or 0.
    /// </summary>
    enum Property
    {
      Accele = 11, // 早く動く
      FootWork = 8,
      Action = 12,
      Size_ = 13
    }
  } // DribbleParameters
}
