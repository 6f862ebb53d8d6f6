/*
 * Provides a bool attached property that scrolls a ScrollViewer to the top each time it is set to
 * true, then resets itself to false.
 */
using System.Windows;

namespace LaunchPad.UIUtils
{
    /// <summary>
    /// AttachedBehavior 实现ScrollViewer 滑动到最顶部
    /// </summary>
    public class ScrollViewerBehavior
    {
        public static readonly DependencyProperty AutoScrollToTopProperty =
            DependencyProperty.RegisterAttached("AutoScrollToTop",
                typeof(bool),
                typeof(ScrollViewerBehavior),
                new PropertyMetadata(false, (o, e) =>
                {
                    // On any other element the value is stored but has no effect.
                    if (!(o is System.Windows.Controls.ScrollViewer scrollViewer))
                        return;
                     
                    if ((bool)e.NewValue)
                    {
                        // Calling SetAutoScrollToTop(o, false) inside this callback re-enters it
                        // with false, which falls through without scrolling.
                        scrollViewer.ScrollToTop();
                        //还原 AutoScrollToTop 的值 否则 下次切换这个ViewModel ScrollViewer 就不会自动滚动
                        SetAutoScrollToTop(o, false);
                    }
                }));

        public static bool GetAutoScrollToTop(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoScrollToTopProperty);
        }

        public static void SetAutoScrollToTop(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollToTopProperty, value);
        }
    }
}
