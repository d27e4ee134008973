/*
 * A WPF content control that acts as a modal panel driven by an IRouter. The router is handed in
 * through Router, and Close asks that router to remove the panel, so Router must be called before
 * Close or the close button is used. OnRouterLoad fills unset content sizes from the panel's own
 * Width and Height and passes the panel to a ModalPanelVM DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using selbevia.hub.Lib;
using selbevia.hub_hub.Lib.Router;

namespace selbevia.hub.Controls.ModalView
{
    public class ModalPanel : ContentControl, IModalPanel
    {
        /// <summary>
        /// Both size properties default to 0, which OnRouterLoad treats as "not set".
        /// </summary>
        public static readonly DependencyProperty WidthContentProperty = DependencyProperty.Register("WidthContent", typeof(double), typeof(ModalPanel), new PropertyMetadata());

        public static readonly DependencyProperty HeightContentProperty = DependencyProperty.Register("HeightContent", typeof(double), typeof(ModalPanel), new PropertyMetadata());

        public double WidthContent
        {
            get => (double)GetValue(WidthContentProperty);
            set => SetValue(WidthContentProperty, value);
        }
        public double HeightContent
        {
            get => (double)GetValue(HeightContentProperty);
            set => SetValue(HeightContentProperty, value);
        }

        private IRouter _router;

        public bool isRouter => _router != null;

        public IRouter router => _router;

        public UIElement UIElement => this;

        /// <summary>
        /// When the template has no part named "CloseButton", the lookup yields null and no click
        /// handler is attached.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Button CloseButton = GetRequiredTemplateChild<Button>("CloseButton");
            if (CloseButton != null)
            {
                CloseButton.Click += (s, e) => this.Close();
            }
        }

        public void Close()
        {
            router.RemoveViewPanelModal(this);
        }


        public virtual void OnRouterLoad()
        {
            // A size left at 0 falls back to Width or Height: WidthContent 0 with Width 400
            // becomes 400, while WidthContent 300 is kept. If Width was never set it is NaN, and
            // NaN is copied.
            this.WidthContent = this.WidthContent == 0 ? this.Width : this.WidthContent;
            this.HeightContent = this.HeightContent == 0 ? this.Height : this.HeightContent;

            if (this.DataContext is ModalPanelVM modalPanelVM)
            {
                modalPanelVM.SetCurrentPanel(this);
            }
        }
        public virtual void OnRouterUnload()
        {
        }

        public void Router(IRouter router)
        {
           _router = router;
        }

        /// <summary>
        /// Returns null when no template child has that name; a child of another type makes the
        /// cast throw InvalidCastException.
        /// </summary>
        public T GetRequiredTemplateChild<T>(string childName) where T : DependencyObject
        {
            return (T)GetTemplateChild(childName);
        }
    }
}
