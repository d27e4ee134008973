/*
 * Builds a hover effect for the Information element in code: while the pointer is over it the
 * Speed text fades to transparent, and while the pointer is away the Size text fades instead, each
 * fade taking 200 ms. Animation creates four color animations on the Foreground brush color and
 * points each at its element through CreateAnimation. It wraps each one in its own storyboard
 * through GetStoryboard and hangs them on two IsMouseOver triggers of a new style.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace selbevia.hub.View.MainViewComponents
{
    public partial class DownloadPanel : UserControl
    {
        public DownloadPanel()
        {
            InitializeComponent();
            // This call must follow InitializeComponent, because Animation uses the named elements
            // Speed, Size and Information, which InitializeComponent creates.
            Animation();
        }

        //Скрываем скорость при наведении мыши и размер без наведения
        private void Animation()
        {
            string foregroundPath = "(Control.Foreground).(SolidColorBrush.Color)";
            Duration duration = new Duration(new TimeSpan(0, 0, 0, 0, 200));
            ColorAnimation hideSpeed = new ColorAnimation(Colors.Transparent, duration);
            // The show animations set no To value, so they animate the color back toward the
            // property's base value and undo the matching hide.
            ColorAnimation showSpeed = new ColorAnimation { Duration = duration };
            ColorAnimation hideSize = new ColorAnimation(Colors.Transparent, duration);
            ColorAnimation showSize = new ColorAnimation { Duration = duration };
            CreateAnimation(hideSpeed, Speed, foregroundPath);
            CreateAnimation(showSpeed, Speed, foregroundPath);
            CreateAnimation(hideSize, Size, foregroundPath);
            CreateAnimation(showSize, Size, foregroundPath);

            Trigger mouseOverTrigger = new Trigger { Property = UIElement.IsMouseOverProperty, Value = true };
            mouseOverTrigger.EnterActions.Add(GetStoryboard(hideSpeed));
            mouseOverTrigger.ExitActions.Add(GetStoryboard(showSpeed));

            // This trigger fires on the opposite condition, so pointer-away hides Size and
            // pointer-over brings it back, the mirror image of the trigger above.
            Trigger mouseOutTrigger = new Trigger { Property = UIElement.IsMouseOverProperty, Value = false };
            mouseOutTrigger.EnterActions.Add(GetStoryboard(hideSize));
            mouseOutTrigger.ExitActions.Add(GetStoryboard(showSize));

            Style style = new Style();
            style.Triggers.Add(mouseOverTrigger);
            style.Triggers.Add(mouseOutTrigger);
            // Assigning the style replaces any Style the element had before.
            Information.Style = style;
        }

        /// <summary>
        /// Each call builds a fresh Storyboard that holds the given timelines, inside a
        /// BeginStoryboard action that a trigger can run.
        /// </summary>
        private TriggerAction GetStoryboard(params Timeline[] timeline)
        {
            return new BeginStoryboard
            {
                Storyboard = new Storyboard
                {
                    Children = new TimelineCollection(timeline)
                }
            };
        }

        /// <summary>
        /// Sets the attached Storyboard target and property path; these must be set before the
        /// storyboard starts.
        /// </summary>
        private void CreateAnimation(Timeline timeline, DependencyObject target, string pathProperty)
        {
            Storyboard.SetTarget(timeline, target);
            Storyboard.SetTargetProperty(timeline, new PropertyPath(pathProperty));
        }
    }
}
