namespace selbevia.hub_hub.Lib.Router
{
    /// <summary>
    /// View-model counterpart of IRoutedPage's router hooks, without isRouter.
    /// </summary>
    public interface IRoutedVM
    {

        IRouter router { get; }
        void Router(IRouter router);
        void OnRouterLoad(IRoutedPage from);
        void OnRouterUnload(IRoutedPage to);
    }
}
