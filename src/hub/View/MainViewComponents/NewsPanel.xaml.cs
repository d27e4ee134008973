namespace selbevia.hub.View.MainViewComponents
{
    using System.Windows.Controls;

    /// <summary>
    /// The user control class for the news panel.
    /// </summary>
    public partial class NewsPanel : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NewsPanel"/> class.
        /// </summary>
        public NewsPanel()
        {
            // InitializeComponent loads the panel's XAML layout; named elements from that layout
            // stay null until it runs, so any setup that touches them must come after this call.
            this.InitializeComponent();
        }

        #endregion
    }
}
