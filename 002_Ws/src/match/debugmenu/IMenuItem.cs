namespace match.debugmenu
{
    /// <summary>
    /// デバッグメニュー用項目インターフェース.
    /// </summary>
    internal interface IMenuItem
    {

        /// <summary>
        /// メニューをセット.
        /// </summary>
        /// <value>The owner.</value>
        Menu Owner { set; }

        /// <summary>
        /// メニュー項目数を取得.
        /// </summary>
        /// <value>The count.</value>
        int Count { get; }

        /// <summary>
        /// メニュー文字列を取得.
        /// </summary>
        /// <returns>The text.</returns>
        /// <param name="no">No (0～Count直前）.</param>
        string GetText(int no);

        /// <summary>
        /// 追加完了時.
        /// </summary>
        void OnAdded();

        /// <summary>
        /// 選択確定.
        /// </summary>
        /// <param name="no">No 指定項目のみ反応.</param>
        void OnSelect(int no);

        /// <summary>
        /// 選択キャンセル.
        /// </summary>
        /// <param name="no">No 指定項目のみ反応.</param>
        void OnCancel(int no);
    }

}
