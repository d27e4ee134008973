namespace selbevia.hub_hub.Lib.Router
{
    /// <summary>
    /// RouterVM
    /// </summary>
    public class BaseRoutedVM : IRoutedVM
    {
        /// <summary>
        /// ルーター
        /// </summary>
        private IRouter _router;
        /// <summary>
        /// ルータ
        /// </summary>
        public IRouter router => _router;
        /// <summary>
        /// ページ使用無秩ででリセット
        /// </summary>
        public virtual void OnRouterLoad(IRoutedPage from)
        {

        }
        /// <summary>
        /// ページのUnload使用での使用命令
        /// </summary>
        public virtual void OnRouterUnload(IRoutedPage to)
        {

        }
        /// <summary>
        /// ルーターインスタンスセット
        /// </summary>
        /// <param name="router"></param>
        public void Router(IRouter router)
        {
            // This is the only place that sets the router. It stays null until this is called.
            _router = router;
        }
    }
}
