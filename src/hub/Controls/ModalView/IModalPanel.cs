/*
 * Sets the contract between a modal panel and an IRouter: the panel exposes the element to host,
 * stores the router given through Router, and offers load, unload and close hooks.
 */
using selbevia.hub_hub.Lib.Router;
using System.Windows;

namespace selbevia.hub.Controls.ModalView
{
    public interface IModalPanel
    {
        UIElement UIElement { get; }

        bool isRouter { get; }
        IRouter router { get; }
        void Router(IRouter router);
        void OnRouterLoad();
        void OnRouterUnload();

        void Close();
    }
}
