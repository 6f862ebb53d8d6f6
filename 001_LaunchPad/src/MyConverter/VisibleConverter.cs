/*
 * Maps a bound value to Visible when its text equals true.ToString() ("True"), so a bool true or
 * the string "True" shows the element and anything else hides it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LaunchPad.MyConverter
{
    public class VisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.ToString() == true.ToString())
            {
                return Visibility.Visible;
            }
            else
            {
                // Hidden keeps the element's layout space, unlike Collapsed.
                return Visibility.Hidden;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
