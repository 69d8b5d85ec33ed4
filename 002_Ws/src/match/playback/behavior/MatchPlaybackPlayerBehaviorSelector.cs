/*
 * Picks an animation number by interpreting m_data, an array of 16-bit words, as a small branching
 * program. The top four bits of each word are the opcode and the low twelve bits are an operand.
 * Branches test values fetched from the parameter object by index. The program stops at the first
 * select instruction and returns its value. It returns 0 on an unknown opcode or any jump that
 * does not move strictly forward.
 */
using UnityEngine;


namespace match.playback.behavior
{
  class MatchPlaybackPlayerBehaviorSelector : DisposableScriptableObject
  {
    [SerializeField][HideInInspector]
    ushort[] m_data;


    public int SelectAnimation(ISelectorParameter parameters)
    {
      // とんでもなく分岐の多い配列がある
      // 無限ループ防止のため、後方へのジャンプは禁止する (0 を返す)
      var data = m_data;
      var lastPc = 0L;
      var selectAnimationNumber = 0L;
      for (;;) {
        // The program counter starts at word 0.
        var cpuIR = data[selectAnimationNumber];
        switch (cpuIR & 0xf000) {
        case 0x1000: // Jump
          {
          var p = data[selectAnimationNumber + 1];
          selectAnimationNumber = p;
          }
          break;
        case 0x2000: // ShortJump
          {
          var p = cpuIR & 0xfff;
          selectAnimationNumber = p;
          }
          break;
        case 0x3000: // LongJump
          {
          var lo = data[selectAnimationNumber + 1];
          var hi = data[selectAnimationNumber + 2];
          // The first following word becomes the upper 16 bits and the second the lower.
          var p = lo << 16 | hi;
          selectAnimationNumber = p;
          }
          break;
        case 0x4000: // Select
          {
          var ret = data[selectAnimationNumber + 1];
          return ret;
          }
        case 0x5000: // SelectShort
          {
          // The value comes from the instruction itself, so it is limited to 0–4095.
          var ret = cpuIR & 0xfff;
          return ret;
          }
        case 0xa000: // RndSelect
          {
          var max = cpuIR & 0xfff;
          var rnd = Util.Rnd(Util.RndType.Motion, max);
          // The result comes from the entry at offset rnd in the table that follows the
          // instruction; the low 12 bits are passed as the limit.
          var ret = data[selectAnimationNumber + 1 + rnd];
          return ret;
          }
        case 0x6000: // If
          {
          var tester = parameters.GetParameter(cpuIR & 0xfff);
          if (tester != 0) {
            // A nonzero parameter skips the target word and continues at pc+2; zero jumps. IfNot
            // below does the reverse.
            selectAnimationNumber = selectAnimationNumber + 2;
          } else {
            var jump = data[selectAnimationNumber + 1];
            selectAnimationNumber = jump;
          }
          }
          break;
        case 0x7000: // IfNot
          {
          var tester = parameters.GetParameter(cpuIR & 0xfff);
          if (tester == 0) {
            selectAnimationNumber = selectAnimationNumber + 2;
          } else {
            var jump = data[selectAnimationNumber + 1];
            selectAnimationNumber = jump;
          }
          }
          break;
        case 0x9000: // TableSwitch
          {
            var val = parameters.GetParameter(cpuIR & 0xfff);
            // Layout: op, low, high, one target per value from low to high, then a default. Both
            // bounds are signed. Example: low 2, high 4, val 3 reads word pc+4; val 7 reads the
            // default at pc+6.
            var lw = (short)data[selectAnimationNumber + 1];
            var hi = (short)data[selectAnimationNumber + 2];
            if (val < lw || hi < val) {
              var dest = data[selectAnimationNumber + 3 + hi - lw + 1];
              selectAnimationNumber = dest;
            }
            else {
              var dest = data[selectAnimationNumber + 3 + val - lw];
              selectAnimationNumber = dest;
            }
          }
          break;
        case 0x8000: // LinearSwitch
          {
            var val = parameters.GetParameter(cpuIR & 0xfff);
            // Layout: op, count, then (case, target) pairs, then a default. On a match the counter
            // stops on that target; otherwise the loop ends on the default. Example: count 2 at pc
            // 10 gives cases at 12 and 14 and the default at 16.
            var jumpTableCount = data[selectAnimationNumber + 1];
            selectAnimationNumber = selectAnimationNumber + 2;
            for (var i = 0; i < jumpTableCount; ++i) {
              var caseVal = (short)data[selectAnimationNumber++];
              if (val == caseVal) {
            	  break;
              }
              ++selectAnimationNumber;
            }
            var jump = data[selectAnimationNumber];
            selectAnimationNumber = jump;
          }
          break;
        default: // error
          return 0;
        } // switch
        // A target at or before the previous position ends the run with 0, so no loop can form.
        if (lastPc >= selectAnimationNumber) {
          // 無限ループになっているかも。
          return 0;
        }
        lastPc = selectAnimationNumber;
      } // for (;;) 
    } // SelectAnimation


    /// <summary>
    /// Each value equals the opcode's high nibble in SelectAnimation: If is 6 for 0x6000, RndSelect
    /// 10 for 0xa000.
    /// </summary>
    enum Op
    {
      Unknown,
      // ジャンプ
      Jump,
      /// <summary>
      /// ジャンプ先を命令に直接埋め込んだショート・ジャンプです。
      /// </summary>
      ShortJump,
      /// <summary>
      /// 長いジャンプ先のアドレスを記述します。
      /// </summary>
      LongJump,
      /// <summary>
      /// 動作指定を直接行うために使用します。
      /// </summary>
      Select,
      SelectShort,
      // 可変の比較
      If,
      IfNot,
      /// <summary>
      /// ジャンプ値テーブルを使用しない分岐です。
      /// </summary>
      LinearSwitch,
      /// <summary>
      /// ジャンプ値テーブルを参照して分岐します。
      /// </summary>
      TableSwitch,
      /// <summary>
      /// ランダムに動作を選択します。
      /// </summary>
      RndSelect,
    } // Op
  } // class
} // match.playback.behavior
