/*
 * Backs the settings dialog: install path, launcher version, save, cancel, folder picker and
 * uninstall. The constructor loads the config asynchronously and overwrites InstallPath when it
 * arrives. Until then the getter falls back to AppConfig's current Config. Save writes a Config
 * holding only pathInstall. Delete asks for confirmation through AskModal before calling
 * VersionManager.Delete.
 */
using System.Windows.Forms;
using System.Windows.Input;
using selbevia.hub.Commands;
using selbevia.hub.Controls.ModalView;
using selbevia.hub.Lib.Extentions;
using selbevia.hub.Model;
using selbevia.hub.View.ModalView;
using selbevia.hub_hub.Lib.Router;

namespace selbevia.hub.ViewModel.ModalVM
{
    public class SettingVM : ModalPanelVM
    {
        /// <summary>
        /// The default comes from AppConfig.Instance.Config; when that is null the default is null
        /// too.
        /// </summary>
        public string InstallPath { get => Getter(AppConfig.Instance.Config?.pathInstall); set => Setter(value); }
        public string VersionLauncher { get => Getter(LauncherUpdater.GetVersion()); set => Setter(value); }
        public ICommand SaveCmd
        {
            get
            {
                if (!TryGetCommand(out var cmd))
                    return InitialCommand(new Command(() =>
                    {
                        // The save is not awaited, so the modal closes before the config is
                        // written.
                        AppConfig.Instance.SaveConfig(new Config { pathInstall = InstallPath }).Forget();
                        CurrentModalPanel.Close();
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

        public ICommand OpenExplorerCmd
        {
            get
            {
                if (!TryGetCommand(out var cmd))
                    return InitialCommand(new Command(() =>
                    {
                        OpenExplorer();
                    }));
                return cmd;
            }
        }
        public ICommand DeleteCmd
        {
            get
            {
                if (!TryGetCommand(out var cmd))
                    return InitialCommand(new Command(() =>
                    {
                        // Deletion is passed as the confirmation callback and is not awaited.
                        Router.Instance.AddViewPanelModal(new AskModal("Программа Skill Valley будет удалена с вашего компьютера, вы уверены?", () =>
                        {
                            VersionManager.Instance.Delete().Forget();
                        }));
                    }));
                return cmd;
            }
        }
        public SettingVM()
        {
            // When the config finishes loading, its pathInstall replaces InstallPath, including
            // any value entered in the meantime.
            AppConfig.Instance.GetConfig().Forget((p) =>
            {
                InstallPath = p.pathInstall;
            });
        }

        private void OpenExplorer()
        {
            using FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog
            {
                SelectedPath = InstallPath
            };

            // The path changes only when the user confirms with OK.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                // A "SkillValley" subfolder is appended; choosing D:\Games sets
                // D:\Games\SkillValley.
                InstallPath = System.IO.Path.Combine(folderBrowserDialog.SelectedPath, "SkillValley");
            }
        }
    }
}
