public static partial class Constants
{
    /// <summary>
    /// 実績シーン
    /// </summary>
    public static class Achievement
    {
        /// <summary>
        /// The values are fixed explicitly, so reordering the members does not change them. ALL = 0
        /// covers every category.
        /// </summary>
        public enum CATEGORY : int
        {

            ALL = 0,        //!< すべて

            LEVEL_USER = 1, //!< ユーザーレベル

            RTG_STAGE = 2,  //!< 出世街道

            VS_STAGE = 3,   //!< 対戦モード

            NONE = ALL,
        };
    };
}
