using selbevia.hub.Controls.ModalView;
using System.Windows;

namespace selbevia.hub_hub.Lib.Router
{
    /// <summary>
    /// CurrentModalPanel is an array, so several modal panels can be open at once.
    /// </summary>
    public interface IRouter
    {
        IRoutedPage CurrentPage { get; }
        IModalPanel[] CurrentModalPanel { get; }

        void Push(IRoutedPage page);
        void ShowWindowModal(Window window);
        void AddViewPanelModal(IModalPanel panel);
        void RemoveViewPanelModal(IModalPanel panel);
    }
}
