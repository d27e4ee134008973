/*
 * Button with a CornerRadius dependency property that its template can bind to, defaulting to zero
 * on every corner. It is registered with RegisterAttached but read and written through the
 * instance wrapper.
 */
using System.Windows;
using System.Windows.Controls;

namespace selbevia.hub.Controls
{
    public class ButtonAttached : Button
    {
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        public static DependencyProperty CornerRadiusProperty = DependencyProperty.RegisterAttached(nameof(CornerRadius), typeof(CornerRadius), typeof(ButtonAttached), new PropertyMetadata(default(CornerRadius)));
    }
}
