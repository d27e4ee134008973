/*
 * Base view model for modal windows. When it is a ModalWindow's DataContext, the window passes
 * itself in at template time and is stored here, and subclasses react by overriding OnSetWindow.
 */
using System.Windows;
using selbevia.hub.Lib;

namespace selbevia.hub.Controls.ModalWindow
{
    public abstract class ModalWindowVM : BaseViewModel
    {
        protected Window CurrentWindow { get; private set; }

        internal void SetCurrentWindow(Window window)
        {
            this.CurrentWindow = window;
            OnSetWindow(window);
        }

        protected virtual void OnSetWindow(Window window)
        {
        }
    }
}
