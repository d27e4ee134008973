namespace selbevia.hub_hub.Lib.Router
{
    /// <summary>
    /// ルーター用VM
    /// View-model counterpart of IRoutedPage's router hooks, without isRouter.
    /// </summary>
    public interface IRoutedVM
    {
        /// <summary>
        /// ルーターゲッタ
        /// </summary>
        IRouter router { get; }
        /// <summary>
        /// ページ使用無秩ででリセット
        /// </summary>
        void OnRouterLoad(IRoutedPage from);
        /// <summary>
        /// ページのUnload使用での使用命令
        /// </summary>
        void OnRouterUnload(IRoutedPage to);
        /// <summary>
        /// ルータセット
        /// Page側の関数使用の為ViewModel使用者は関数のオーバライド不要
        /// </summary>
        /// <param name="router"></param>
        void Router(IRouter router);
    }
}
