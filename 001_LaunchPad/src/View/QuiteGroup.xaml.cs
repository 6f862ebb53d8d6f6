/*
 * Two-button dialog: Button_Click closes it with true, Button_Click_1 closes it with false, and
 * pressing on the grid drags the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LaunchPad.View
{
    /// <summary>
    /// QuiteGroup.xaml 的交互逻辑
    /// </summary>
    public partial class QuiteGroup : Window
    {
        public QuiteGroup()
        {
            InitializeComponent();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // A false result is what ShowDialog returns to the caller for this button.
            DialogResult = false;
            Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
