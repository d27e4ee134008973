/*
 * Backs a subscription form that takes a phone number, an e-mail, or both. SubscribeCmd checks the
 * input, sends it through Api, hides the inputs, then after 3 s calls endAction and closes.
 * CancelCmd stops that wait, calls endAction and closes. Any failure is shown as a warning modal.
 */
using System;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using selbevia.hub.Api;
using selbevia.hub.Commands;
using selbevia.hub.Controls.ModalView;
using selbevia.hub.View.ModalView;
using selbevia.hub_hub.Lib.Router;

namespace selbevia.hub.ViewModel.ModalVM
{
    class SubscribeModalVM : ModalPanelVM
    {
        public string PhoneNumber 
        {
            get => Getter("");
            set
            {
                // Only the first run of digits is kept; for example "+7 (912) 345" becomes "7".
                var res = regexPhoneNumber.Match(value).Value;
                Setter(res, (p) => OnPropertyChanged("EnabledButton"));
            } 
        }
        public string Email { get => Getter(""); 
            set => 
                Setter(value, (p) => OnPropertyChanged("EnabledButton")); 
        }
        /// <summary>
        /// Both setters raise a change for this computed flag, so the button turns on when either
        /// field is non-empty.
        /// </summary>
        public bool EnabledButton => PhoneNumber != "" || Email != "";
        public bool VisibilityInput { get => Getter(true); set => Setter(value); }
        public ICommand SubscribeCmd
        {
            get
            {
                if (!TryGetCommand(out var cmd))
                    return InitialCommand(new Command(() =>
                    {
                        // Subscribe is not awaited; it catches and reports its own errors.
                        Subscribe();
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
                        // cts exists only after a successful request. Cancelling it stops the
                        // pending WaitClose, whose catch swallows the cancellation, so endAction
                        // runs once, here.
                        cts?.Cancel();
                        cts?.Dispose();
                        endAction?.Invoke();
                        CurrentModalPanel.Close();
                    }));
                return cmd;
            }
        }

        public SubscribeModalVM(Action endAction)
        {
            this.endAction = endAction;
        }

        private async Task Subscribe()
        {
            try
            {
                // Validation throws before any request is sent, and its message ends up in the
                // warning modal.
                ChooseException();
                // The phone text is digits only, so it is parsed as a number before it is sent
                // with the e-mail; an empty phone is sent as 0.
                await Api.Api.Subscribers(PhoneNumber == "" ? 0 : long.Parse(PhoneNumber), Email).Request();
                VisibilityInput = false;
                cts = new CancellationTokenSource();
                // Not awaited, so the confirmation stays visible while the delay runs.
                WaitClose(cts.Token);
            }
                
            catch (Exception ex)
            {
                Router.Instance.AddViewPanelModal(new WarnignModal(ex.Message));
            }

        }
        /// <summary>
        /// Any run of digits; only the first match is used.
        /// </summary>
        static readonly Regex regexPhoneNumber = new Regex("[0-9]+");
        private Action endAction;
        private CancellationTokenSource cts;

        private async Task WaitClose(CancellationToken token)
        {
            try
            {
                // With the token cancelled, Task.Delay throws, so endAction and Close are skipped
                // and the empty catch ends the wait.
                await Task.Delay(3000, token);
                endAction?.Invoke();
                CurrentModalPanel.Close();
            }
            catch
            {

            }
        }
        private void ChooseException()
        {
            if (PhoneNumber.Length > 0)
            {
                // "79123456789" passes; "89123456789" or a 10-digit number starting with 79
                // throws. An empty phone is not checked.
                if (!PhoneNumber.StartsWith("79") 
                    || PhoneNumber.Length != 11)
                {
                    throw new Exception("Номер телефона должен быть в формате 79xxxxxxxxx");
                }
            }
            // An empty e-mail is allowed. The MailAddress constructor throws on a malformed
            // address; the instance itself is discarded.
            if (Email != "")
            {
                var _ = new MailAddress(Email);
            }
        }
    }
}
