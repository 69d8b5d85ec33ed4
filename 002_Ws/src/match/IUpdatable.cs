namespace match
{
    /// <summary>
    /// 更新機能付加インターフェース.
    /// Layout::Updatable経由でデルタタイム指定の更新がはいります.
    /// </summary>
    internal interface IUpdatable
    {
        /// <summary>
        /// 指定のデルタタイムで更新します.
        /// </summary>
        /// <param name="deltaTime">デルタタイム（秒）.</param>
        /// <returns>完了したらtrue.</returns>
        bool UpdateDelta(float deltaTime);
    }

}
