namespace selbevia.hub.View.MainViewComponents
{
    using System.Windows.Controls;

    /// <summary>
    /// The user control class for the social panel.
    /// </summary>
    public partial class SocialPanel : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SocialPanel"/> class.
        /// </summary>
        public SocialPanel()
        {
            // Loads the declared XAML layout for this panel. Code added to this constructor that
            // reads named child elements has to follow this call, or those elements are still
            // null.
            this.InitializeComponent();
        }

        #endregion
    }
}
