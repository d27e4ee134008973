/*
 * Starts a launcher update as soon as the view model is built, without waiting for it, and shows
 * any failure as a warning modal. It has no commands, so nothing here closes the dialog.
 */
using System;
using System.Threading.Tasks;
using selbevia.hub.Controls.ModalView;
using selbevia.hub.Lib.Extentions;
using selbevia.hub.Model;
using selbevia.hub_hub.Lib.Router;

namespace selbevia.hub.ViewModel.ModalVM
{
    public class UpdateLauncherModalVM : ModalPanelVM
    {
        public UpdateLauncherModalVM()
        {
            Init().Forget();
        }

        private async Task Init()
        {
            try
            {
                await new LauncherUpdater().Update();

            }
            catch(Exception ex) 
            {
                Router.Instance.AddViewPanelModal(new View.ModalView.WarnignModal(ex.Message));
            }
        }
    }
}
