/*
 * Custom-template window that looks up its named parts once the template is applied, makes the
 * close button close the window, turns the header bar into a drag area and hands itself to a
 * ModalWindowVM data context. Header clicks go through one stored handler, so the header can be
 * swapped. On close it gives focus back to its Owner.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace selbevia.hub.Controls.ModalWindow
{
    public class ModalWindow : Window
    {
        public Grid WindowRoot { get; private set; }
        public Grid LayoutRoot { get; private set; }
        public FrameworkElement HeaderBar { get; private set; }
        public Button CloseButton { get; private set; }

        public bool isMouseButtonDown { get; private set; }
        public Point mouseDownPosition { get; private set; }
        public Point positionBeforeDrag { get; private set; }
        protected MouseButtonEventHandler headerEventHandler { get; private set; }

        public T GetRequiredTemplateChild<T>(string childName) where T : DependencyObject
        {
            // A missing part comes back null, and a part of another type throws
            // InvalidCastException.
            return (T)GetTemplateChild(childName);
        }

        public override void OnApplyTemplate()
        {
            WindowRoot = GetRequiredTemplateChild<Grid>("WindowRoot");
            LayoutRoot = GetRequiredTemplateChild<Grid>("LayoutRoot");
            CloseButton = GetRequiredTemplateChild<Button>("CloseButton");

            if (CloseButton != null)
            {
                CloseButton.Click += new RoutedEventHandler(CloseButton_Click);
            }

            // A header set through SetHeader before the template is applied is kept; only when
            // there is none is the template's PART_HeaderBar used.
            if (HeaderBar == null)
            {
                SetHeader(GetRequiredTemplateChild<Grid>("PART_HeaderBar"));
            }

            base.OnApplyTemplate();

            if (DataContext is ModalWindowVM dCWin) dCWin.SetCurrentWindow(this);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected virtual void OnHeaderBarMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point pointToWindow = e.GetPosition(this);

            int PART_TitleBar_Height = 36;
            var PART_TitleBar_CaptionButtonsWidth = 50;

            // Hit test for a top-left area 50 wide and 36 high, with X measured from LayoutRoot's
            // left margin. With a margin of 10, a click at (55, 20) gives 45 and 20, which falls
            // inside. There a double click closes the window, and every click is marked handled,
            // so no drag starts.
            if ((pointToWindow.X - LayoutRoot.Margin.Left <= PART_TitleBar_CaptionButtonsWidth) && (pointToWindow.Y <= PART_TitleBar_Height))
            {
                if (e.ClickCount == 2)
                {
                    Close();
                }
                e.Handled = true;
                return;
            }

            // A maximized window is not dragged; only the press position is recorded.
            if (this.WindowState == WindowState.Maximized)
            {
                isMouseButtonDown = true;
                mouseDownPosition = pointToWindow;
            }
            else
            {
                try
                {
                    this.positionBeforeDrag = new Point(this.Left, this.Top);
                    // DragMove throws InvalidOperationException when the left button is no longer
                    // pressed, and the empty catch ignores that.
                    this.DragMove();
                }
                catch
                { }
            }
        }

        protected void SetHeader(FrameworkElement header)
        {
            // One delegate instance is kept so that RemoveHandler detaches exactly what AddHandler
            // attached.
            if (headerEventHandler == null)
            {
                headerEventHandler = new MouseButtonEventHandler(OnHeaderBarMouseLeftButtonDown);
            }

            if (HeaderBar != null)
            {
                HeaderBar.RemoveHandler(Window.MouseLeftButtonDownEvent, headerEventHandler);
            }

            this.HeaderBar = header;
            if (HeaderBar != null)
            {
                HeaderBar.AddHandler(Window.MouseLeftButtonDownEvent, headerEventHandler);
            }
        }

        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e);
            // Owner must be set; a window closed without one throws NullReferenceException here.
            Owner.Focus();
        }
    }
}
