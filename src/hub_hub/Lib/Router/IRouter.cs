using System.Windows;
using selbevia.hub.Controls.ModalView;
namespace selbevia.hub_hub.Lib.Router
{
    /// <summary>
    /// ルーターインターフェース
    /// CurrentModalPanel is an array, so several modal panels can be open at once.
    /// </summary>
    public interface IRouter
    {
        /// <summary>
        /// 現在のルーティドページゲッタ　慣れていない方はページの概念実装の方はリクエストリダイレクトMVCの物だと考えがしっくり来やすいかもしれません
        /// </summary>
        IRoutedPage CurrentPage { get; }

        /// <summary>
        /// 現在のパネル
        /// </summary>
        IModalPanel[] CurrentModalPanel { get; }
        /// <summary>
        /// ルートプッシュ　個人的にはプッシュと名付けたがMVCでよく使う redirect の関数を使用も可
        /// </summary>
        void Push(IRoutedPage page);
        /// <summary>
        /// Window（Windowを継承したクラス）をモーダル表示
        /// </summary>
        void ShowWindowModal(Window window);
        /// <summary>
        /// Modal（子パネル）をモーダル表示
        /// </summary>
        void ShowPanelModal(IModalPanel panel);
        /// <summary>
        /// View（子パネル）をモーダルに追加
        /// </summary>
        void AddViewPanelModal(IModalPanel panel);
        /// <summary>
        /// Modal（子パネル）から削除
        /// </summary>
        void RemoveViewPanelModal(IModalPanel panel);


    }
}
