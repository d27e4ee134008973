/*
 * A view model with no state or behaviour beyond what BaseViewModel provides.
 */
using selbevia.hub.Lib;

namespace selbevia.hub.ViewModel.MainView
{
    public class PatchesVM : BaseViewModel
    {
        public PatchesVM()
        { 
        }

    }
}
