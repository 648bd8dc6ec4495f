/*
 * Adds smoothed scrolling to a ScrollViewer or ListBox through attached properties. Setting
 * IsEnabled hooks the element's Loaded event. On load, the viewer's wheel and key previews get
 * handlers that compute a clamped target offset and animate toward it with a storyboard. The
 * storyboard animates the attached VerticalOffset, and its change callback moves the viewer,
 * because the viewer's own VerticalOffset is read-only. A ListBox's inner viewer also gets a 200
 * ms duration and a 16-unit step, and the list scrolls its selected item to the top on selection,
 * load and layout changes.
 */
using Prironor.Common.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Prironor.Main.Extend
{
    //http://stackoverflow.com/questions/3097025/wpf-smooth-scrolling-listbox-on-programmatic-change
    public static class ScrollAnimationBehavior
    {

        /// <summary>
        /// Time of the previous key press seen by the key handler, shared by every viewer; it is
        /// used to shorten animations when keys repeat quickly.
        /// </summary>
        private static DateTime lastKeyDown = DateTime.Now;
        /// <summary>
        /// Holds the inner viewer of the most recently loaded ListBox; each ListBox load overwrites
        /// it.
        /// </summary>
        private static ScrollViewer listScrollViewer = new ScrollViewer();
        public static DependencyProperty VerticalOffsetProperty =
            DependencyProperty.RegisterAttached("VerticalOffset", typeof(double), typeof(ScrollAnimationBehavior),
            new UIPropertyMetadata(0.0, OnVerticalOffsetChanged));
        /// <summary>
        /// Length of each scroll animation; the zero default makes the move happen in a single
        /// step.
        /// </summary>
        public static DependencyProperty TimeDurationProperty =
            DependencyProperty.RegisterAttached("TimeDuration", typeof(TimeSpan), typeof(ScrollAnimationBehavior),
            new PropertyMetadata(new TimeSpan(0, 0, 0, 0, 0)));
        /// <summary>
        /// Distance of one Up or Down key press; at zero those keys are still marked handled but do
        /// not move the view.
        /// </summary>
        public static DependencyProperty PointsToScrollProperty =
            DependencyProperty.RegisterAttached("PointsToScrollProperty", typeof(double), typeof(ScrollAnimationBehavior),
            new PropertyMetadata(0.0));
        /// <summary>
        /// Any change of this value runs OnIsEnabledChanged, which hooks the element's Loaded
        /// event.
        /// </summary>
        public static DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled", typeof(bool),
            typeof(ScrollAnimationBehavior), new UIPropertyMetadata(false, OnIsEnabledChanged));
        #region Public members

        public static void SetVerticalOffset(FrameworkElement target, double value)
        {
            target.SetValue(VerticalOffsetProperty, value);
        }

        public static double GetVerticalOffset(FrameworkElement target)
        {
            return (double)target.GetValue(VerticalOffsetProperty);
        }

        public static void SetTimeDuration(FrameworkElement target, TimeSpan value)
        {
            target.SetValue(TimeDurationProperty, value);
        }

        public static TimeSpan GetTimeDuration(FrameworkElement target)
        {
            return (TimeSpan)target.GetValue(TimeDurationProperty);
        }

        public static void SetPointsToScroll(FrameworkElement target, double value)
        {
            target.SetValue(PointsToScrollProperty, value);
        }

        public static double GetPointsToScroll(FrameworkElement target)
        {
            return (double)target.GetValue(PointsToScrollProperty);
        }

        static void OnVerticalOffsetChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // Only ScrollViewer targets react; on other elements the attached value is stored but
            // nothing scrolls.
            var scrollViewer = target as ScrollViewer;
            if (scrollViewer != null)
                scrollViewer.ScrollToVerticalOffset((double)e.NewValue);
        }
        public static void SetIsEnabled(FrameworkElement target, bool value)
        {
            target.SetValue(IsEnabledProperty, value);
        }

        public static bool GetIsEnabled(FrameworkElement target)
        {
            return (bool)target.GetValue(IsEnabledProperty);
        }

        private static void OnIsEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var sv = sender as DependencyObject;

            if (sv != null)
            {
                // A ScrollViewer gets the wheel and key handlers once loaded; a ListBox gets them
                // on its inner viewer, plus selection tracking.
                if (sv is ScrollViewer)
                    (sv as ScrollViewer).Loaded += ScrollViewer_Loaded;
                if (sv is ListBox)
                    (sv as ListBox).Loaded += ListBox_Loaded;
            }
        }

        #endregion

        #region private function
        /// <summary>
        /// 进行滚动动画
        /// </summary>
        private static void AnimatedScrollTo(ScrollViewer scrollViewer, double offset)
        {
            // Passing null removes any animation still applied to the attached offset, so the new
            // one replaces it rather than running beside it.
            scrollViewer.BeginAnimation(VerticalOffsetProperty, null);
            var animation = new DoubleAnimation();
            // Starting from the viewer's real offset keeps the motion continuous when an earlier
            // animation was cut off midway.
            animation.From = scrollViewer.VerticalOffset;
            animation.To = offset;
            // The duration is read on each call, so the key handler can shorten it just before
            // calling and restore it afterwards.
            animation.Duration = new Duration(GetTimeDuration(scrollViewer));
            var storyboard = new Storyboard();

            storyboard.Children.Add(animation);
            Storyboard.SetTarget(animation, scrollViewer);
            Storyboard.SetTargetProperty(animation, new PropertyPath(VerticalOffsetProperty));
            storyboard.Begin();
        }

        private static double ValidateOffset(ScrollViewer scrollViewer, double offset, Orientation orientation)
        {
            double newOffset = offset;

            // Clamps the offset to 0..scrollable size on the chosen axis; e.g. with
            // ScrollableHeight 500, 620 becomes 500 and -40 becomes 0.
            if (offset < 0)
                newOffset = 0;
            if (orientation == Orientation.Vertical && offset > scrollViewer.ScrollableHeight)
                newOffset = scrollViewer.ScrollableHeight;
            else if (orientation == Orientation.Horizontal && offset > scrollViewer.ScrollableWidth)
                newOffset = scrollViewer.ScrollableWidth;
            return newOffset;
        }

        /// <summary>
        /// 滚动时控制滚动的位置
        /// </summary>
        private static void ScrollControl(object sender)
        {
            ListBox lvList = sender as ListBox;
            if (lvList != null)
            {
                double offset = 0;
                // Adds the heights of the items above the selection, and items without a generated
                // container add nothing; e.g. three 30-high items above index 3 give 90. With
                // SelectedIndex -1 the loop is skipped and the list scrolls to 0.
                for (int i = 0; i < lvList.SelectedIndex; i++)
                {
                    var container = lvList.ItemContainerGenerator.ContainerFromItem(lvList.Items[i]) as ListBoxItem;
                    if (container != null)
                        offset += container.ActualHeight;
                }
                // Scrolls the sender's own viewer.
                AnimatedScrollTo(VisualTreeUtility.FindVisualChild<ScrollViewer>(lvList), offset);
            }
        }

        //http://stackoverflow.com/questions/3097025/wpf-smooth-scrolling-listbox-on-programmatic-change

        #endregion
        #region Event handling

        private static void ScrollViewer_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            double delta = e.Delta;
            var scrollViewer = (ScrollViewer)sender;
            // A positive wheel delta scrolls up; a typical notch of 120 moves the target by 60
            // units before it is clamped to 0..ScrollableHeight.
            double offset = scrollViewer.VerticalOffset - delta / 2;
            if (offset < 0)
                AnimatedScrollTo(scrollViewer, 0);
            else if (offset > scrollViewer.ScrollableHeight)
                AnimatedScrollTo(scrollViewer, scrollViewer.ScrollableHeight);
            else
                AnimatedScrollTo(scrollViewer, offset);
            // Marking the preview handled stops the viewer's own wheel scrolling, so only the
            // animation moves it.
            e.Handled = true;
        }

        private static void ScrollViewer_KeyDownVertical(object sender, KeyEventArgs e)
        {
            var scrollViewer = (ScrollViewer)sender;
            DateTime now = DateTime.Now;
            TimeSpan waitTime = now - lastKeyDown;
            TimeSpan duration = GetTimeDuration(scrollViewer);

            // Keys pressed faster than the duration shorten this animation to two thirds of the
            // gap; e.g. with 200 ms and a press 90 ms after the last one, it runs 60 ms.
            if (waitTime < duration)
                SetTimeDuration(scrollViewer, new TimeSpan(waitTime.Ticks / 3 * 2));
            Key key = e.Key;
            // Keys other than the four below keep this offset, so no animation starts and the
            // event is left unhandled.
            double offset = scrollViewer.VerticalOffset;
            bool handled = false;

            if (key == Key.Down)
            {
                offset = ValidateOffset(scrollViewer, offset + GetPointsToScroll(scrollViewer), Orientation.Vertical);
                handled = true;
            }
            else if (key == Key.Next)
            {
                offset = ValidateOffset(scrollViewer, offset + scrollViewer.ViewportHeight, Orientation.Vertical);
                handled = true;
            }
            else if (key == Key.Up)
            {
                offset = ValidateOffset(scrollViewer, offset - GetPointsToScroll(scrollViewer), Orientation.Vertical);
                handled = true;
            }
            else if (key == Key.Prior)
            {
                offset = ValidateOffset(scrollViewer, offset - scrollViewer.ViewportHeight, Orientation.Vertical);
                handled = true;
            }

            // Skips the animation when clamping left the offset unchanged, e.g. pressing Down at
            // the bottom.
            if (offset != scrollViewer.VerticalOffset)
                AnimatedScrollTo(scrollViewer, offset);

            lastKeyDown = now;
            // Restores the configured duration after AnimatedScrollTo has already read the
            // shortened one.
            SetTimeDuration(scrollViewer, duration);
            e.Handled = handled;
        }

        private static void List_LayoutUpdated(object sender, EventArgs e)
        {
            // Runs on every selection change, load and layout pass, so the list is pulled back to
            // its selected item after each of them.
            ScrollControl(sender);
        }

        private static void ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollViewer_Loaded((sender as ScrollViewer));
        }

        private static void ListBox_Loaded(object sender, RoutedEventArgs e)
        {
            ListBox_Loaded((sender as ListBox));
        }

        /// <summary>
        /// 加载动画控件
        /// </summary>
        private static void ScrollViewer_Loaded(ScrollViewer scrollViewer)
        {
            AnimationScrollViewerBehavior(scrollViewer);
        }
        //加载ListBox的动画
        private static void ListBox_Loaded(ListBox listBox)
        {
            // The animation acts on the viewer found inside the list's visual tree, not on the
            // ListBox itself.
            listScrollViewer = VisualTreeUtility.FindVisualChild<ScrollViewer>(listBox);
            AnimationScrollViewerBehavior(listScrollViewer);
            SetTimeDuration(listScrollViewer, new TimeSpan(0, 0, 0, 0, 200));
            SetPointsToScroll(listScrollViewer, 16);
            // A list loads again after it was unloaded, so each handler is removed before it is
            // added.
            listBox.SelectionChanged -= List_LayoutUpdated;
            listBox.Loaded -= List_LayoutUpdated;
            listBox.LayoutUpdated -= List_LayoutUpdated;
            listBox.SelectionChanged += List_LayoutUpdated;
            listBox.Loaded += List_LayoutUpdated;
            listBox.LayoutUpdated += List_LayoutUpdated;
        }


        #endregion
        #region 私有方法
        //动画ScrollViewer的鼠标动作
        private static void AnimationScrollViewerBehavior(ScrollViewer scrollViewer)
        {
            // Removing before adding keeps a single handler of each kind when Loaded fires again
            // for the same viewer.
            scrollViewer.PreviewMouseWheel -= ScrollViewer_MouseWheel;
            scrollViewer.PreviewKeyDown -= ScrollViewer_KeyDownVertical;
            scrollViewer.PreviewMouseWheel += ScrollViewer_MouseWheel;
            scrollViewer.PreviewKeyDown += ScrollViewer_KeyDownVertical;
        }
        #endregion

    }
}
