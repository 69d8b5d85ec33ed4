using effect = match.effect;

namespace match.panel
{
    /// <summary>
    /// ランダムエキサイティングポイントの演出設定.
    /// </summary>
    [System.Serializable]
    internal struct ExcitementPointConfig
    {

        /// <summary>
        /// エフェクトの種別.
        /// </summary>
        public effect.EffectID Effect;
        /// <summary>
        /// 演出のSE.
        /// </summary>
        public string SE;
    }
}
