/*
 * Backs the dialog that lets the user choose between updating and playing the installed version.
 * It shows the name and notes of the VersionDto passed in. UpdateCmd and PlayCmd each run their
 * callback and then close the modal.
 */
using System;
using System.Windows.Input;
using selbevia.hub.Commands;
using selbevia.hub.Controls.ModalView;
using selbevia.hub.Lib.Dto;

namespace selbevia.hub.ViewModel.ModalVM
{
    class CheckUpdateModalVM : ModalPanelVM
    {
        /// <summary>
        /// NameVersion and NotesVersion are computed from Version, so the setter raises their
        /// change notifications too.
        /// </summary>
        public VersionDto Version { get => Getter<VersionDto>(); set => Setter(value, v => { OnPropertyChanged("NameVersion"); OnPropertyChanged("NotesVersion"); }); }
        public string NameVersion => Version.name;
        public string NotesVersion => Version.notes;
        private Action callbackUpdate,callbackPlay;

        public CheckUpdateModalVM(VersionDto version, Action callbackUpdate, Action callbackPlay)
        {
            Version = version;
            this.callbackPlay = callbackPlay;
            this.callbackUpdate = callbackUpdate;
        }

        public CheckUpdateModalVM()
        {

        }

        public ICommand UpdateCmd
        {
            get
            {
                if (!TryGetCommand(out var cmd))
                    return InitialCommand(new Command(() =>
                    {
                        // The callback runs before closing, and the null check covers the
                        // parameterless constructor, which sets no callbacks.
                        callbackUpdate?.Invoke();
                        CurrentModalPanel.Close();
                    }));
                return cmd;
            }
        }

        public ICommand PlayCmd
        {
            get
            {
                if (!TryGetCommand(out var cmd))
                    return InitialCommand(new Command(() =>
                    {
                        callbackPlay?.Invoke();
                        CurrentModalPanel.Close();
                    }));
                return cmd;
            }
        }
    }
}
