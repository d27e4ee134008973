/*
 * Button that passes its Href string to Process.Start when clicked, so a URL opens in the system's
 * default handler. Href is a dependency property, so it can be bound in XAML.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace selbevia.hub.Controls
{
    public class Link : Button
    {
        public static readonly DependencyProperty HrefProperty = DependencyProperty.Register(
            nameof(Href), 
            typeof(string), 
            typeof(Link), 
            new PropertyMetadata(""));
        
        public string Href
        {
            get => (string)GetValue(HrefProperty);
            set => SetValue(HrefProperty, value);
        }

        public Link()
        {
            Click += (obj, e) => Process.Start(Href);
        }
    }
}
