/*
 * WPF page base that keeps the router it is given and forwards that router and the load and unload
 * hooks to its DataContext when the DataContext implements IRoutedVM. Router calls Router before
 * OnRouterLoad and OnRouterUnload. Each hook runs the page's overridable Impl method first and the
 * view model's method second, so code-behind work finishes before the view model reacts.
 */
using System.Windows.Controls;

namespace selbevia.hub_hub.Lib.Router
{
    /// <summary>
    /// RoutedPageの一般的に実装を記述する
    /// </summary>
    public class BaseRoutedPage : Page, IRoutedPage
    {
        /// <summary>
        /// ルーラ保持
        /// </summary>
        private IRouter _router;
        /// <summary>
        /// ルーラがあるか
        /// </summary>
        public bool isRouter => router != null;
        /// <summary>
        /// ルーラ-
        /// </summary>
        public IRouter router => _router;

        /// <summary>
        /// ルーラセット
        /// </summary>
        /// <param name="router"></param>
        public void Router(IRouter router)
        {
            // The view model receives the router only if DataContext is already set when this
            // runs; a DataContext assigned later does not get it.
            _router = router;
            (DataContext as IRoutedVM)?.Router(router);
        }
        /// <summary>
        /// ページに来たときに端末（コードビハインド）で実行する処理、自分の見てるビューモデルの処理も呼び出す
        /// </summary>
        public void OnRouterLoad(IRoutedPage from)
        {
            OnRouterLoadImpl(from);
            (DataContext as IRoutedVM)?.OnRouterLoad(from);
        }
        /// <summary>
        /// ページからいなくなるときに端末（コードビハインド）で実行する処理、自分の見てるビューモデルの処理も呼び出す
        /// </summary>
        public void OnRouterUnload(IRoutedPage to)
        {
            OnRouterUnloadImpl(to);
            (DataContext as IRoutedVM)?.OnRouterUnload(to);
        }
        /// <summary>
        /// ページに来たときに端末（コードビハインド）で実行する処理抽象
        /// </summary>
        protected virtual void OnRouterLoadImpl(IRoutedPage from)
        {

        }
        /// <summary>
        /// ページからいなくなるときに端末（コードビハインド）で実行する処理抽象
        /// </summary>
        protected virtual void OnRouterUnloadImpl(IRoutedPage to)
        {

        }
    }


}
