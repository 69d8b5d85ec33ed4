namespace match.panel
{
    /// <summary>
    /// UIに対するインターフェース.
    /// </summary>
    internal interface IPanel : System.IDisposable
    {
        /// <summary>
        /// 更新処理.
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        void UpdateDelta(float deltaTime);

        /// <summary>
        /// 表示.
        /// </summary>
        /// <value><c>true</c> if enable; otherwise, <c>false</c>.</value>
        bool Enable { get; set; }

        /// <summary>
        /// パネルモジュールの無効化の前に呼ばれる.
        /// </summary>
        void OnBeforeDisable();
    }

}
