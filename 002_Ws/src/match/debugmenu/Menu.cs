namespace match.debugmenu
{
    /// <summary>
    /// デバッグメニュー. 項目 (IMenuItem) は Owner で自分のメニューを知る.
    /// </summary>
    internal class Menu
    {
    }
}
