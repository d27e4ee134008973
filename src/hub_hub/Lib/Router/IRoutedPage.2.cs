namespace selbevia.hub_hub.Lib.Router
{
    /// <summary>
    /// Load receives the page being left; unload receives the page being entered.
    /// </summary>
    public interface IRoutedPage
    {
        bool isRouter { get; }
        IRouter router { get; }
        void Router(IRouter router);
        void OnRouterLoad(IRoutedPage from);
        void OnRouterUnload(IRoutedPage to);
    }
}
