/*
 * Confirmation dialog whose two buttons close it with a true or a false result; pressing the left
 * mouse button on the grid drags the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LaunchPad.View
{
    /// <summary>
    /// QuiteConfirm.xaml 的交互逻辑
    /// </summary>
    public partial class QuiteConfirm : Window
    {
        public QuiteConfirm()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

            DialogResult = true;
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be down, which this handler's event ensures.
            this.DragMove();
        }
    }
}
