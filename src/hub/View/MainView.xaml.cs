using selbevia.hub_hub.Lib.Router;

namespace selbevia.hub.View
{
    /// <summary>
    /// The main page: news, social links and the download panel.
    /// </summary>
    public partial class MainView : BaseRoutedPage
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
