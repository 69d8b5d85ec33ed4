using UnityEngine;
using effect = match.effect;

namespace match.skill
{
    /// <summary>
    /// スキルエフェクトのカテゴリー
    /// </summary>
    internal enum MatchSkillEffectCategory
    {
        /// <summary>
        /// キック.
        /// </summary>
        Kick,

        /// <summary>
        /// ドリブル.
        /// </summary>
        Dribble,

        /// <summary>
        /// その他.
        /// </summary>
        Other,

        /// <summary>
        /// その他（走る）.
        /// </summary>
        OtherRun,
    }

    /// <summary>
    /// スキルエフェクトの設定.
    /// </summary>
    [System.Serializable]
    internal struct MatchSkillEffectItem
    {
        /// <summary>
        /// エフェクトの種別.
        /// </summary>
        public effect.EffectID Effect;

        /// <summary>
        /// エフェクトのターゲット.
        /// </summary>
        public MatchSkillEffectTarget Target;

        /// <summary>
        /// エフェクトを出す開始時間.
        /// </summary>
        public float StartTime;

        /// <summary>
        /// エフェクトのSE.
        /// </summary>
        public string SE;

        /// <summary>
        /// エフェクトする所属
        /// </summary>
        public SkillEffectTargetTeam TargetTeam;
    }

    /// <summary>
    /// 適用対象にするかどうか.
    /// </summary>
    internal enum MatchSkillEffectTarget
    {
        /// <summary>
        /// フィールド全般的に利用されるようにエフェクトを出す.
        /// </summary>
        Field,

        /// <summary>
        /// スキルを使ったプレイヤーにエフェクトをかける
        /// </summary>
        SkillPlayer,

        /// <summary>
        /// スキルを使ったプレイヤー に対してターゲットするプレイヤーにエフェクトをかける
        /// </summary>
        SkillTargetPlayer,

        /// <summary>
        /// 親１.
        /// </summary>
        Parent1,

        /// <summary>
        /// 親２.
        /// </summary>
        Parent2,

        /// <summary>
        /// 親３.
        /// </summary>
        Parent3,

        /// <summary>
        /// 親４.
        /// </summary>
        Parent4,
    }

    /// <summary>
    /// 誰に効果を適用させるか
    /// </summary>
    internal enum SkillEffectTargetTeam
    {
        /// <summary>
        /// どちらも.
        /// </summary>
        Both,

        /// <summary>
        /// 自分側.
        /// </summary>
        Our,

        /// <summary>
        /// 相手側.
        /// </summary>
        Their,
    }
}
