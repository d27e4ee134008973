/*
 * Backs a warning dialog that shows a single message, with CancelCmd only closing it.
 */
using System;
using System.Windows.Input;
using selbevia.hub.Commands;
using selbevia.hub.Controls.ModalView;

namespace selbevia.hub.ViewModel.ModalVM
{
    class WarningModalVM : ModalPanelVM
    {
        public string Warning { get => Getter(""); set => Setter(value); }
        private Action callbackUpdate, callbackPlay;

        public WarningModalVM(string warning)
        {
            Warning = warning;
        }

        public WarningModalVM()
        {

        }



        /// <summary>
        /// This command is the only way this view model closes its modal.
        /// </summary>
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
