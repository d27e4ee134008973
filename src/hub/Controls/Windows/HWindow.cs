/*
 * A WPF window base whose template supplies its own header, buttons and version label.
 * OnApplyTemplate looks up the named template parts, wires the close, settings and minimize
 * buttons and the header's mouse handler, and subscribes to VersionManager so the version text is
 * filled once versions are initialized. A left press on the header either handles a top-left hot
 * zone, records the press while maximized, or starts a drag with the current position saved.
 * Subclasses can override the settings click and the header press handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using selbevia.hub.Model;

namespace selbevia.hub.Controls.Windows
{
    public class HWindow : Window
    {
        #region Properties

        /// <summary>
        /// These are template parts found in OnApplyTemplate; each is null when the template lacks
        /// a part of that name.
        /// </summary>
        public Grid WindowRoot { get; private set; }
        public Grid LayoutRoot { get; private set; }
        public Button CollapsedButton { get; private set; }
        public Button CloseButton { get; private set; }
        public Button SettingButton { get; private set; }
        public Grid HeaderBar { get; private set; }
        /// <summary>
        /// Set when the header is pressed while the window is maximized, together with
        /// mouseDownPosition; positionBeforeDrag holds Left and Top captured just before DragMove.
        /// </summary>
        public bool isMouseButtonDown { get; private set; }

        public Point mouseDownPosition { get; private set; }

        public Point positionBeforeDrag { get; private set; }

        private Run _VersionText;
        public Run VersionText
        {
            get => _VersionText;
            private set => _VersionText = value;
        }
        #endregion Properties

        public T GetRequiredTemplateChild<T>(string childName) where T : DependencyObject
        {
            return (T)GetTemplateChild(childName);
        }

        public override void OnApplyTemplate()
        {
            this.WindowRoot = this.GetRequiredTemplateChild<Grid>("WindowRoot");
            this.LayoutRoot = this.GetRequiredTemplateChild<Grid>("LayoutRoot");
            this.CollapsedButton = this.GetRequiredTemplateChild<Button>("CollapsedButton");
            this.CloseButton = this.GetRequiredTemplateChild<Button>("CloseButton");
            this.SettingButton = this.GetRequiredTemplateChild<Button>("SettingButton");
            this.HeaderBar = this.GetRequiredTemplateChild<Grid>("PART_HeaderBar");
            this.VersionText = this.GetRequiredTemplateChild<Run>("VersionText");

            // Subscribed once per window and released when it closes.
            VersionManager.Instance.onInitialized -= OnVersionInitialized;
            VersionManager.Instance.onInitialized += OnVersionInitialized;

            if (this.CloseButton != null)
                this.CloseButton.Click += this.CloseButton_Click;

            if (this.SettingButton != null)
                this.SettingButton.Click += this.SettingButton_Click;

            if (this.CollapsedButton != null)
                this.CollapsedButton.Click += this.CollapsedButton_Click;

            if (this.HeaderBar != null)
                this.HeaderBar.AddHandler(Grid.MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.OnHeaderBarMouseLeftButtonDown));

            base.OnApplyTemplate();
        }

        private void OnVersionInitialized(VersionManager vm)
        {
            // Shows the current version name, or clears the text when either CurrentVersion or its
            // version is null.
            VersionText.Text = vm.CurrentVersion?.version?.name ?? "";
        }

        protected override void OnClosed(System.EventArgs e)
        {
            VersionManager.Instance.onInitialized -= OnVersionInitialized;
            base.OnClosed(e);
        }

        private void CollapsedButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
           this.Close();
        }

        protected virtual void SettingButton_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The hit zone is the top-left area, at most 50 wide measured from LayoutRoot's left
        /// margin and 36 tall. With a left margin of 10, a press at (40, 20) gives 30 &lt;= 50 and
        /// 20 &lt;= 36, so it is inside: a double click closes the window, and any click is marked
        /// handled so no drag starts. A press at (200, 20) falls through to the maximized or drag
        /// branches.
        /// </summary>
        protected virtual void OnHeaderBarMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var p = e.GetPosition(this);

            int heightMenu = 36;
            int widthCloseButton = 50;

            if (p.X - LayoutRoot.Margin.Left <= widthCloseButton && p.Y <= heightMenu)
            {
                if (e.ClickCount == 2)
                {
                    this.Close();
                }

                e.Handled = true;
            }
            else if (this.WindowState == WindowState.Maximized)
            {
                this.isMouseButtonDown = true;
                this.mouseDownPosition = p;
            }
            else
            {
                // DragMove throws InvalidOperationException when the left button is no longer
                // down; the empty catch swallows this and any other exception, leaving the window
                // in place.
                try
                {
                    // This is captured before DragMove, which returns only after the button is
                    // released, so it holds the position from before the move.
                    this.positionBeforeDrag = new Point(this.Left, this.Top);

                    this.DragMove();
                }
                catch
                {
                }
            }
        }
    }
}
