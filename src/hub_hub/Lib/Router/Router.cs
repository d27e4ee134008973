/*
 * Drives navigation for the window: a Frame holds the current page, and a Grid holds modal panels,
 * with a list tracking the added panels in order. The most recently constructed router becomes the
 * static Instance. Push gives the router to the new page, unloads the old page with the new page
 * as its target, swaps the frame content, and then loads the new page with the old page as its
 * source.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using selbevia.hub.Controls.ModalView;

namespace selbevia.hub_hub.Lib.Router
{
    /// <summary>
    /// ルーター
    /// </summary>
    public class Router : IRouter
    {
        /// <summary>
        /// staticインスタンス
        /// </summary>
        private static IRouter _instance;
        /// <summary>
        /// メインウィンドウのフレーム
        /// </summary>
        private Frame content;
        /// <summary>
        /// モーダルフレーム
        /// </summary>
        private Grid modalContent;
        /// <summary>
        /// 現在のページデータ
        /// </summary>
        private IRoutedPage currentPage;
        /// <summary>
        /// インスタンスゲッタ
        /// </summary>
        public static IRouter Instance => _instance;
        /// <summary>
        /// 現在のページデータゲッタ
        /// </summary>
        public IRoutedPage CurrentPage => currentPage;
        /// <summary>
        /// 現在のモーダルパネルゲッタ
        /// </summary>
        public IModalPanel[] CurrentModalPanel => currentModalPanel.ToArray();
        /// <summary>
        /// CurrentModalPanel returns a copy of this list, so callers cannot change it through that
        /// array.
        /// </summary>
        private List<IModalPanel> currentModalPanel = new List<IModalPanel>();
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="content">メインフレーム</param>
        public Router(Frame content , Grid modalContent)
        {
            this.content = content;
            this.modalContent = modalContent;
            _instance = this;
        }
        /// <summary>
        /// ページにプッシュ
        /// </summary>
        /// <param name="page"></param>
        public void Push(IRoutedPage page)
        {
            // The router is set before any hook runs, so the new page's load handler can already
            // use it; on the first push, from is null.
            page.Router(this);
            IRoutedPage from = currentPage;
            currentPage?.OnRouterUnload(page);
            content.Content = page;
            currentPage = page;
            page.OnRouterLoad(from);
        }
        /// <summary>
        /// ウィンドウをモーダル表示
        /// </summary>
        public void ShowWindowModal(Window window)
        {
            // ShowDialog blocks until the window closes; the owner is the window hosting the
            // frame.
            window.Owner = Window.GetWindow(content);
            window.ShowDialog();
        }
        /// <summary>
        /// View（子パネル）をモーダル表示
        /// </summary>
        public void ShowPanelModal(IModalPanel panel)
        {
        }
        /// <summary>
        /// View（子パネル）をモーダルに追加
        /// </summary>
        public void AddViewPanelModal(IModalPanel panel)
        {
            currentModalPanel.Add(panel);
            modalContent.Children.Add(panel.UIElement);
            panel.Router(this);
            panel.OnRouterLoad();
        }
        /// <summary>
        /// Modal（子パネル）から削除
        /// </summary>
        public void RemoveViewPanelModal(IModalPanel panel)
        {
            // A panel not in the list leaves the list and grid unchanged, but OnRouterUnload is
            // still called.
            currentModalPanel.Remove(panel);
            modalContent.Children.Remove(panel.UIElement);
            panel.OnRouterUnload();
        }
    }
}
