/*
 * Backs a yes/no confirmation dialog. OkCmd runs the callback given at construction and then
 * closes the modal, while CancelCmd only closes it. With the parameterless constructor there is no
 * callback, so OK only closes.
 */
using System;
using System.Windows.Input;
using selbevia.hub.Commands;
using selbevia.hub.Controls.ModalView;

namespace selbevia.hub.ViewModel.ModalVM
{
    class AskModalVM : ModalPanelVM
    {
        public string Question { get => Getter(""); set => Setter(value); }
        private readonly Action callbackOk;

        public AskModalVM(string question, Action ok)
        {
            callbackOk = ok;
            Question = question;
        }

        public AskModalVM()
        {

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

        public ICommand OkCmd
        {
            get
            {
                if (!TryGetCommand(out var cmd))
                    return InitialCommand(new Command(() =>
                    {
                        // The callback runs before the modal closes, and the null check covers the
                        // parameterless constructor.
                        callbackOk?.Invoke();
                        CurrentModalPanel.Close();
                    }));
                return cmd;
            }
        }
    }
}
