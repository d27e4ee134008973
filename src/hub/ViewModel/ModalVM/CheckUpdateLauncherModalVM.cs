/*
 * Backs a dialog that offers a launcher update. UpdateCmd closes this modal and then adds an
 * UpdateLauncherModal; CancelCmd only closes it.
 */
using System.Windows.Input;
using selbevia.hub.Commands;
using selbevia.hub.Controls.ModalView;
using selbevia.hub.View.ModalView;
using selbevia.hub_hub.Lib.Router;

namespace selbevia.hub.ViewModel.ModalVM
{
    public class CheckUpdateLauncherModalVM : ModalPanelVM
    {
        public ICommand UpdateCmd
        {
            get
            {
                if (!TryGetCommand(out var cmd))
                    return InitialCommand(new Command(() =>
                    {
                        // This modal is closed before the update modal is added.
                        CurrentModalPanel.Close();
                        Router.Instance.AddViewPanelModal(new UpdateLauncherModal());
                    }));
                return cmd;
            }
        }

        public ICommand CancelCmd
        {
            get
            {
                if (!TryGetCommand(out var cmd))
                    return InitialCommand(new Command(() =>
                    {
                        CurrentModalPanel.Close();
                    }));
                return cmd;
            }
        }
    }
}
