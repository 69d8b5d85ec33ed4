/*
 * Exposes the breakdown of one Tm match's EP score as stored values. These are the user's and the
 * rival's EP, the user's score ratio, the offset EP, the bonus rates and the EP they add, a time
 * penalty rate with the EP it removes, and the total. Nothing is computed here: each getter reads
 * its own key with 0 as the default. The class also holds a lazily built collection of the user's
 * EP high scores from before the match.
 */
namespace Ws.WorkData.Result.Mode.Tm.EndMatch
{
    /// <summary>
    /// <para>EpHiScore情報</para>
    /// </summary>
    [System.Serializable]
    public sealed class EpHiScoreResultWork : WorkNode
    {
        #region メンバ変数

        /// <summary>
        /// Collection of UintValueWork entries; the property's summary assigns its first and second
        /// entries to two categories.
        /// </summary>
        private WorkNodeDic<global::Ws.WorkData.Common.UintValueWork> _beforeephiscores;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>スコアタ対象ユーザの直前のEpHiScore（1つ目：ミリオネア、2つ目：ソルジャー）</para>
        /// </summary>
        public WorkNodeDic<global::Ws.WorkData.Common.UintValueWork> BeforeEpHiScores {
            get {
                if (_beforeephiscores != null) {
                    return _beforeephiscores;
                }
                return _beforeephiscores = new WorkNodeDic<global::Ws.WorkData.Common.UintValueWork>(this, "BeforeEpHiScores");
            }
        }
        /// <summary>
        /// <para>スコアタ成績</para>
        /// </summary>
        public uint SelfEp {
            // Scalar values are read on every access and are not cached.
            get { return GetUint("SelfEp", 0); }
        }
        /// <summary>
        /// <para>対戦相手スコア</para>
        /// </summary>
        public uint RivalEp {
            get { return GetUint("RivalEp", 0); }
        }
        /// <summary>
        /// <para>自分のスコア比(%)</para>
        /// </summary>
        public uint SelfEpRate {
            // A percentage held as an unsigned integer, so fractions are not carried.
            get { return GetUint("SelfEpRate", 0); }
        }
        /// <summary>
        /// <para>差分加算スコア結果</para>
        /// </summary>
        public uint SelfEpOffsetEp {
            get { return GetUint("SelfEpOffsetEp", 0); }
        }
        /// <summary>
        /// <para>総力差ボーナス(%)</para>
        /// </summary>
        public uint MatchPowerGapBonusRate {
            // Each rate and its EP amount are separate keys. This class does not derive one from
            // the other, so both must be read.
            get { return GetUint("MatchPowerGapBonusRate", 0); }
        }
        /// <summary>
        /// <para>総力差ボーナスによる加算エピレター</para>
        /// </summary>
        public uint MatchPowerGapBonusEp {
            get { return GetUint("MatchPowerGapBonusEp", 0); }
        }
        /// <summary>
        /// <para>連勝ボーナス(%)</para>
        /// </summary>
        public uint WinningStreakBonusRate {
            get { return GetUint("WinningStreakBonusRate", 0); }
        }
        /// <summary>
        /// <para>連勝ボーナスによる加算エピレター</para>
        /// </summary>
        public uint WinningStreakBonusEp {
            get { return GetUint("WinningStreakBonusEp", 0); }
        }
        /// <summary>
        /// <para>その他のボーナスによる加算エピレター</para>
        /// </summary>
        public uint BonusEp {
            get { return GetUint("BonusEp", 0); }
        }
        /// <summary>
        /// <para>終了時間ペナルティ率(%)</para>
        /// </summary>
        public uint LoseDownRate {
            // Unsigned, so the deduction is held as a non-negative amount rather than as a
            // negative number.
            get { return GetUint("LoseDownRate", 0); }
        }
        /// <summary>
        /// <para>終了時間ペナルティによるダウンエピレター</para>
        /// </summary>
        public uint LoseDownEp {
            get { return GetUint("LoseDownEp", 0); }
        }
        /// <summary>
        /// <para>トータルスコア</para>
        /// </summary>
        public uint TotalEp {
            // The total is returned as stored and is not checked against the sum of the parts
            // here.
            get { return GetUint("TotalEp", 0); }
        }

        #endregion


        #region 関数

        public EpHiScoreResultWork() : base() { }
        public EpHiScoreResultWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public EpHiScoreResultWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
