/*
 * Base for animation-choice inputs. All values live in one int array indexed by fixed slot
 * numbers. The selector bytecode reads them through GetParameter. Subclasses allocate the array
 * large enough for their highest slot and then call init. This class owns slots 0–3 and
 * ActionAnimationParametersBase owns slot 4.
 */
using System.Diagnostics;

namespace match.playback.behavior
{
  /// <summary>
  /// 分岐アニメーションの値
  /// </summary>
  abstract class Parameters : ISelectorParameter
  {
    /// <summary>
    /// アニメーションの状況に合わせてパラメータを設定してください
    /// </summary>
    protected Parameters(){
    }


    /// <summary>
    /// Null until a subclass constructor allocates it; this class never does.
    /// </summary>
    protected int[] m_properties;


    public abstract int SelectAnimation();


    public int GetParameter(int no)
    {
      // The index comes from the low 12 bits of a selector instruction. An index past the
      // subclass's Size_ throws IndexOutOfRangeException.
      return m_properties[no];
    }


    public int Special {
      get { return m_properties[(int)Property.Special]; }
      set { m_properties[(int)Property.Special] = value; }
    }


    public int Foot {
      get { return m_properties[(int)Property.Foot]; }
      set { m_properties[(int)Property.Foot] = value; }
    }


    /// <summary>
    /// アニメーションする対象のスピードに関するカテゴリ変数です。
    /// </summary>
    public int CurrentSpeed {
      get { return m_properties[(int)Property.CurrentSpeed]; }
      set { m_properties[(int)Property.CurrentSpeed] = value; }
    }


    /// <summary>
    /// アニメーションの最終フレームで期待する(アニメーションがなければスクリプトで制御する)スピードに関するカテゴリ変数です。
    /// </summary>
    public int NextSpeed {
      get { return m_properties[(int)Property.NextSpeed]; }
      set { m_properties[(int)Property.NextSpeed] = value; }
    }


    /// <summary>
    /// Empty here. Subclass init methods call it first, so it is where shared defaults would be
    /// set.
    /// </summary>
    protected void init()
    {
    }
    

    // ==========================================

    
    enum Property
    {
      /// <summary>
      /// Ordinal 0, followed by Foot 1, CurrentSpeed 2 and NextSpeed 3.
      /// </summary>
      Special,
      Foot,
      CurrentSpeed,
      NextSpeed
    } // Property


    // ==========================================


    // デバッグ表示
    [Conditional("MATCH_ENABLE_LOG")]
    public static void LOG(ISelectorParameter p, ushort no) {
    }


    [Conditional("MATCH_ENABLE_LOG")]
    protected void LOG(string format, params object[] args)
    {
    }


    [Conditional("MATCH_ENABLE_LOG")]
    protected void ERROR(string format, params object[] args)
    {
    }


    [Conditional("MATCH_ENABLE_LOG")]
    protected static void debugLogEnable(bool enable)
    {
    }
  } // Parameters
} // match.playback.behavior
