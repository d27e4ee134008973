namespace selbevia.hub_hub.Lib.Router
{
    /// <summary>
    /// ルードページのインターフェース
    /// Load receives the page being left; unload receives the page being entered.
    /// </summary>
    public interface IRoutedPage
    {
        /// <summary>
        /// ルーターを持っているかの指針使用する人は使わないと思う
        /// </summary>
        bool isRouter { get; }
        /// <summary>
        /// ルーターゲッタ
        /// </summary>
        IRouter router { get; }
        /// <summary>
        /// ルーターをセットする関数、端末(コードビハインド)でBaseRoutedPageで呼び出されているので変わらない作業で良い
        /// </summary>
        void Router(IRouter router);
        /// <summary>
        /// ページに来たときに端末（コードビハインド）で実行する処理、自分の見てるビューモデルの処理も呼び出す
        /// </summary>
        void OnRouterLoad(IRoutedPage from);
        /// <summary>
        /// ページからいなくなるときに端末（コードビハインド）で実行する処理、自分の見てるビューモデルの処理も呼び出す
        /// </summary>
        void OnRouterUnload(IRoutedPage to);
    }
}
