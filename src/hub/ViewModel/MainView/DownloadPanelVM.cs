/*
 * Holds the launcher's state for the download panel: installed, needs update, downloading, paused,
 * progress, total size, speed and status text. The real work goes to the VersionManager singleton,
 * and dialogs are shown through Router. The constructor reads the command-line arguments to queue
 * an install or a delete once the manager is initialized, then starts Init. Init awaits
 * initialization, sets the status flags and subscribes to manager events. The play and download
 * commands may pass through an update or subscribe modal before calling Play or DownloadOrUpdate,
 * which runs Install with progress, size and status callbacks.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using selbevia.hub.Commands;
using selbevia.hub.Lib;
using selbevia.hub.Lib.Dto;
using selbevia.hub.Lib.Extentions;
using selbevia.hub.Model;
using selbevia.hub.View.ModalView;
using selbevia.hub_hub.Lib.Router;

namespace selbevia.hub.ViewModel.MainView
{
    //Класс для отображения работы лаунчера
    public class DownloadPanelVM : BaseViewModel
    {
        public bool Downloaded { get => Getter(false); set => Setter(value); } //Загружен ли данный контент
        public bool IsUpdate { get => Getter(false); set => Setter(value); } //Требуется ли обновить контент
        public bool Downloading { get => Getter(false); set => Setter(value); } //В статусе загрузки
        /// <summary>
        /// Read straight from VersionManager and never stored, so PauseCmd and ResumeCmd raise its
        /// change notification by hand.
        /// </summary>
        public bool PausedDownload => VersionManager.Instance.Paused; //На паузе
        public double Progress { get => Getter(0.0); set => Setter(value); }
        public double ProgressPercent { get => Getter(0.0); set => Setter(value); }
        public UnitInformation TotalSize { get => Getter<UnitInformation>(); set => Setter(value); }
        public UnitInformation UnitPerSeconds { get => Getter<UnitInformation>(); set => Setter(value); }
        public string Observer { get => Getter(""); set => Setter(value); }

        public ICommand PlayCmd
        {
            get
            {
                // On the first get the command is built through InitialCommand; later gets return
                // the one TryGetCommand finds.
                if (!TryGetCommand(out var cmd))
                    return InitialCommand(new Command(() =>
                    {
                        //Если требуется обновление то открываем модальное окно с выбором: обновиться или запустить игру
                        if (IsUpdate)
                        {
                            // The modal shows the latest version. Its update choice runs
                            // DownloadOrUpdateCmd, which skips the subscribe step because IsUpdate
                            // implies Downloaded. Its play choice starts the installed version.
                            Router.Instance.AddViewPanelModal(new CheckUpdateModal(VersionManager.Instance.LatestVersion, () =>
                            {
                                DownloadOrUpdateCmd.Execute(null);
                            }, () =>
                            {
                                VersionManager.Instance.Play();
                            }));
                            return;
                        }
                        //Запускаем игру
                        VersionManager.Instance.Play();
                    }));
                return cmd;
            }
        }

        //Проверяем был ли загружен контент
        //Если был то загружаем снова, если нет то сначала предлагаем подписаться и затем загружаем
        public ICommand DownloadOrUpdateCmd
        {
            get
            {
                if (!TryGetCommand(out var cmd))
                    return InitialCommand(new Command(() =>
                    {
                        // Content is already installed, so the subscribe modal is skipped and the
                        // download starts at once.
                        if (Downloaded)
                        {
                            DownloadOrUpdate().Forget();
                            return;
                        }
                        // The download is passed to the subscribe modal as a callback, so it
                        // starts only when that modal calls it.
                        Router.Instance.AddViewPanelModal(new SubscribeModal(() =>
                        {
                            DownloadOrUpdate().Forget();
                        }));
                    }));
                return cmd;
            }
        }

        //Ставим на паузу загрузку
        public ICommand PauseCmd
        {
            get
            {
                if (!TryGetCommand(out var cmd))
                    return InitialCommand(new Command(() =>
                    {
                        VersionManager.Instance.PauseDownload();
                        OnPropertyChanged("PausedDownload");
                    }));
                return cmd;
            }
        }

        //Возобновляем работу загрузки
        public ICommand ResumeCmd
        {
            get
            {
                if (!TryGetCommand(out var cmd))
                    return InitialCommand(new Command(() =>
                    {
                        VersionManager.Instance.ResumeDownload();
                        OnPropertyChanged("PausedDownload");
                    }));
                return cmd;
            }
        }

        public ICommand SettingCmd
        {
            get
            {
                if (!TryGetCommand(out var cmd))
                    return InitialCommand(new Command(() =>
                    {
                        Router.Instance.AddViewPanelModal(new SettingModal());
                    }));
                return cmd;
            }
        }

        //Создаем класс PanelVM
        //и инициализируем класс VersionManager
        public DownloadPanelVM()
        {
            var commandLineArgs = Environment.GetCommandLineArgs();
            // Contains matches whole arguments exactly, so only an argument equal to "install" or
            // "delete" takes effect.
            if (commandLineArgs.Contains("install"))
            {
                // Install is queued as a callback that runs with the manager once it has
                // initialized.
                VersionManager.Instance.OnInitialized( (vmg) =>
                {
                    DownloadOrUpdate().Forget();
                }).Forget();
            }
            else if (commandLineArgs.Contains("delete"))
            {
                VersionManager.Instance.OnInitialized( (vmg) =>
                {
                    vmg.Delete();
                }).Forget();
            }

            //Вызываем асинхронный метод для инициализации статуса класса VersionManager
            Init().Forget();
        }

        //Вызываем асинхронный метод для инициализации статуса класса VersionManager
        private async Task Init()
        {
            // A failed initialization is caught, so the panel can still launch an installed
            // version when the version list can't be fetched.
            try
            {
                //Ждем инициализации класса VersionManager
                await VersionManager.Instance.Initialize();
            }
            catch (Exception ex)
            {
                //Если контент загружался ранее то сообщаем, что можно запустить установленную версию
                if (VersionManager.Instance.CurrentVersion.Exist)
                {
                    Router.Instance.AddViewPanelModal(new WarnignModal($"При попытке получить доступные версии обновлений произошла ошибка: {ex.ToFormatString()}\nВы можете запустить уже установленную версия игры"));
                }
                else
                {
                    Router.Instance.AddViewPanelModal(new WarnignModal($"При попытке получить доступные версии обновлений произошла ошибка: {ex.ToFormatString()}\n"));
                }
            }
            finally
            {
                // Runs after a failure too, so the status flags always reflect the installed version.
                Downloaded = VersionManager.Instance.CurrentVersion.Exist;
                // Version names are compared as strings with CompareTo. An update is flagged only
                // when the installed name sorts before the latest name, for example "1.2" against
                // "1.3".
                IsUpdate =  Downloaded && VersionManager.Instance.LatestVersion != null && VersionManager.Instance.CurrentVersion?.version.name.CompareTo(VersionManager.Instance.LatestVersion.name) < 0;
            }

            // Later errors from the manager are shown as warning modals holding only the exception
            // message.
            VersionManager.Instance.onError += (ex)=>
            {
                Router.Instance.AddViewPanelModal(new WarnignModal(ex.Message));
            };

            VersionManager.Instance.onInitialized += (VersionManager vmg) =>
            {
                Downloaded = vmg.CurrentVersion.Exist;
                // After later initializations, an update is detected when the installed VersionDto
                // differs from the latest one, not by name order.
                IsUpdate =  Downloaded && vmg.LatestVersion != null && vmg.CurrentVersion?.version != vmg.LatestVersion;
            };
        }

        //Вызываем асинхронный метод для загрузки контента
        //в случае ошибки выводим всплывающее окно
        private async Task DownloadOrUpdate()
        {
            // The flags are cleared before installing so the UI shows only the downloading state;
            // this method does not set Downloaded or IsUpdate again afterwards.
            Downloading = true;
            Downloaded = false;
            IsUpdate = false;
            try
            {
                await VersionManager.Instance.Install(
                (size, speed) => {
                    // Percentage of bytes received against TotalSize, which the second callback
                    // sets. For example, 50 MB received of 200 MB gives 25.
                    ProgressPercent = ((double)size / TotalSize.Byte) * 100.0;
                    // The received byte count is converted into the unit that
                    // TotalSize.GetMinUnit(0.5) returns and rounded to two decimals.
                    Progress = Math.Round(UnitInformation.Convert(UnitInformation.Unit.Byte,TotalSize.GetMinUnit(0.5), size), 2);
                    UnitPerSeconds = new UnitInformation(speed);
                },
                (totalSize) =>
                {
                    TotalSize = new UnitInformation(totalSize);
                },(str) => {
                    Observer = str;
                });
            }
            catch (HttpException ex)
            {
                // HTTP failures show their status code as well as the message; any other exception
                // is caught by the next block.
                Router.Instance.AddViewPanelModal(new WarnignModal($"При загрузке данных произошла ошибка\nCode: {ex.GetHttpCode()}\n{ex.Message}"));
            }
            catch (Exception ex)
            {
                Router.Instance.AddViewPanelModal(new WarnignModal($"Во время обновления произошла ошибка\n{ex.Message}"));
            }
            // Reached after success and after either caught failure, so Downloading is always
            // cleared.
            Downloading = false;
        }
    }
}
