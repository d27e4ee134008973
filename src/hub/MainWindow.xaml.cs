/*
 * Builds the main window, then starts an asynchronous start-up that creates the router over the
 * main frame and modal grid, shows MainView, and adds the launcher update modal when the update
 * check returns true.
 */
using System.Threading.Tasks;
using selbevia.hub.Controls.Windows;
using selbevia.hub.Lib.Extentions;
using selbevia.hub.Model;
using selbevia.hub.View;
using selbevia.hub_hub.Lib.Router;

namespace selbevia.hub
{
    /// <summary>
    /// メインウィンドウ
    /// </summary>
    public partial class MainWindow : HWindow
    {
        /// <summary>
        /// メインウィンドウ
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // Init is not awaited, so the constructor returns before the update check completes.
            Init().Forget();
        }
        /// <summary>
        /// 初期化
        /// </summary>
        /// <remarks>
        /// ルーターを使用してメインのページを読み込む、処理を終了した時にルーターにルーターインスタンスを登録する
        /// </remarks>
        private async Task Init()
        {
            Router router = new Router(MainFrame, ModalGrid);
            router.Push(new MainView());
            await Task.Delay(10);
            if (await LauncherUpdater.CheckUpdate())
            {
                router.AddViewPanelModal(new View.ModalView.CheckUpdateLauncherModal());
            }
        }
    }
}
